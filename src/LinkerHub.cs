/*
 * Takes JSON link requests and turns each into a navigation action: it switches scene or map mode,
 * finds the target building, plot, map tile, HUD button or dialog, and usually marks the target
 * with a single reusable hint object. Distribute reads an envelope whose classname picks a
 * handler, and that handler deserializes the inner content into its own request type. Most city
 * targets run as coroutines that switch to city mode, wait for the city to finish loading, then
 * call MountHint. Init must run before use and Dispose at teardown. A stopwatch shared by
 * OnSecond, StartTipCount and the Mounted setter drives a periodic tip on the HUD tips button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using DB;
using Pathfinding.Serialization.JsonFx;
using UI;
using System.Diagnostics;
//This class do task distribution and performing for the whole app.

public class LinkerHub : MonoBehaviour
{
    /// <summary>
    /// Cached singleton; set in Start, cleared in Dispose, and looked up again by Instance when
    /// null.
    /// </summary>
    static LinkerHub _instance;
    /// <summary>
    /// Full hierarchy path of the HUD tips button; OnSecond finds it with GameObject.Find, which
    /// returns null while the object is inactive.
    /// </summary>
    const string targetPath = "UIManager/UI Root/UI2DCamera/PublicHUD(Clone)/PART_CITY/TipsBtn";
    //linker functionalities section

    #region  function name definitions
    public const string SLPDIALOG = "LPDialog";
    public const string SLPUPGRADE = "LPUpgrade";
    public const string SLPBUILD = "LPBuild";
    public const string SLPTROOP = "LPTroop";
    public const string SLPTILE = "LPTile";
    public const string SLPFOCUSPLOT = "LPFocusPlot";
    public const string SLPFOCUSBUILDING = "LPFocusBuilding";
    public const string SLPFOCUSCONSTANTBUILDING = "LPFocusConstantBuilding";
    public const string SLPFOCUSSPECIFICBUILDING = "LPFocusSpecificBuilding";
    public const string SLPFOCUSBUTTON = "LPFocusButton";
    public const string SLPFOCUSBLOCK = "LPFocusBlock";
    public const string SLPFOCUSGENERIC = "LPFocusGeneric";

    /// <summary>
    /// Names matched against LPFocusButton.buttonName in LHFocusButton; any other name mounts
    /// nothing.
    /// </summary>
    public const string BtnQuest = "Quest";
    public const string BtnGroupQuest = "GroupQuest";
    public const string BtnAlliance = "Alliance";
    public const string BtnKingdom = "Kingdom";
    public const string BtnGold = "GoldBt";
    public const string BtnHero = "hero";
    public const string BtnSearch = "search";
    #endregion

    /// <summary>
    /// Resource path of the hint prefab, loaded and instantiated only the first time MountHint
    /// needs a hint.
    /// </summary>
    private const string hintRes = "Prefab/City/Hint";

    /// <summary>
    /// Idle timer for the periodic tip; Init, StartTipCount, OnSecond and the Mounted setter reset
    /// it.
    /// </summary>
    private Stopwatch sw = new Stopwatch();
    /// <summary>
    /// The one hint instance, reparented onto each new target instead of being created again.
    /// </summary>
    private GameObject hint;
    /// <summary>
    /// Backing field for Mounted; change it only through the property so the stopwatch stays in
    /// step.
    /// </summary>
    private bool mounted;
    private bool needGuide;

    /// <summary>
    /// Returns the cached instance or searches the scene for one, and throws ArgumentException when
    /// no LinkerHub exists.
    /// </summary>
    public static LinkerHub Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<LinkerHub>();
                if (null == _instance)
                {
                    throw new ArgumentException("LinkerHub hasn't been created yet.");
                }
            }
            return _instance;
        }
    }

    void Start()
    {
        LinkerHub._instance = this;
    }

    /// <summary>
    /// Subscribes to camera drag and per-second events and starts the idle timer; each call adds
    /// another subscription, so pair it with exactly one Dispose.
    /// </summary>
    public void Init()
    {
        UIManager.inst.cityCamera.onDragStart += cityCamera_onDragStart;
        Oscillator.Instance.secondEvent += OnSecond;
        sw.Reset();
        sw.Start();
    }

    /// <summary>
    /// Restarts the idle timer from zero, so the next periodic tip waits another full five seconds.
    /// </summary>
    public void StartTipCount()
    {
        sw.Reset();
        sw.Start();
    }

    /// <summary>
    /// Unsubscribes the handlers that Init added, clears the singleton and destroys the hint if one
    /// was created.
    /// </summary>
    public void Dispose()
    {
        UIManager.inst.cityCamera.onDragStart -= cityCamera_onDragStart;
        // The Oscillator may already be gone during teardown, so its event is only touched while
        // it is available.
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnSecond;
        }
        LinkerHub._instance = null;

        if (null == hint)
        {
            return;
        }

        // Destroy is deferred to the end of the frame, so detaching first keeps the dying hint out
        // of its old parent's children straight away.
        hint.transform.parent = null;
        UnityEngine.Object.Destroy(hint);
        hint = null;
    }

    /// <summary>
    /// Each drag start pops one camera argument set, while each MountHint call pushes one.
    /// </summary>
    private void cityCamera_onDragStart()
    {
        var camera = UIManager.inst.cityCamera;
        camera.PopArg();
    }

    /// <summary>
    /// Runs once per second but acts only after more than 5000 ms on the stopwatch. For example, at
    /// 5200 ms it restarts the timer and then checks whether to show the tip, so checks happen
    /// about every five seconds while the timer runs.
    /// </summary>
    void OnSecond(int time)
    {
        if (sw.ElapsedMilliseconds <= 5000 || null == sw)
            return;
        sw.Reset();
        sw.Start();
        // The timer has already restarted here, so during a tutorial or once the stronghold is
        // above level 5 the tip is skipped until the next five-second check.
        if (TutorialManager.Instance.IsRunning || CityManager.inst.mStronghold.mLevel > 5) return;
        GameObject go = GameObject.Find(targetPath);
        if (null != go)
        {
            MountHint(go.transform);
        }
    }

    /// <summary>
    /// A null string, a null result from deserializing, or an unknown classname all do nothing.
    /// </summary>
    public void Distribute(string json)
    {
        if (json == null) { return; }
        // The envelope holds a classname and a content string; content is itself JSON that the
        // chosen handler deserializes into its own request type.
        LinkerPara tarPara = JsonReader.Deserialize<LinkerPara>(json);
        if (tarPara == null) { return; }
        switch (tarPara.classname)
        {
            case "LPDialog":
                LHGotoDialog(tarPara.content);
                break;
            case "LPBuild":
                LHGotoBuild(tarPara.content);
                break;
            case "LPTroop":
                LHGotoTroop(tarPara.content);
                break;
            case "LPTile":
                LHGotoTile(tarPara.content);
                break;
            case "LPFocusPlot":
                LHFocusPlot(tarPara.content);
                break;
            case "LPFocusBuilding":
                LHFocusBuilding(tarPara.content);
                break;
            case "LPFocusConstantBuilding":
                LHFocusConstantBuilding(tarPara.content);
                break;
            case "LPFocusSpecificBuilding":
                LHFocusSpecificBuilding(tarPara.content);
                break;
            case "LPFocusButton":
                LHFocusButton(tarPara.content);
                break;
            case "LPUpgrade":
                LHGotoUpgrade(tarPara.content);
                break;
            case "LPFocusBlock":
                LHGotoBlock(tarPara.content);
                break;
            case "LPFocusGeneric":
                LHFocusGeneric(tarPara.content);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Closes any open dialog before starting the coroutine, so the block is not hidden behind UI.
    /// </summary>
    void LHGotoBlock(string content)
    {
        var lpgfobj = JsonReader.Deserialize<LPFocusBlock>(content);
        UIManager.inst.CloseDlg(null);
        StartCoroutine(LHGotoBlock(lpgfobj));
    }

    /// <summary>
    /// Same wait order as the other focus coroutines: request city mode, wait for the mode switch,
    /// wait for the city to initialize, then wait for the end of a frame before looking up scene
    /// objects. An unknown block id mounts nothing.
    /// </summary>
    public IEnumerator LHGotoBlock(LPFocusBlock lpuobj)
    {
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        while (!CitadelSystem.inst.Initialized) { yield return null; }
        yield return new WaitForEndOfFrame();
        var blockid = lpuobj.blockid;
        var go = CitadelSystem.inst.CMP.GetRuralBlock(blockid);
        if (null != go)
        {
            MountHint(go.transform);
        }
    }

    /// <summary>
    /// If dParaClassName does not resolve to a type, the dialog opens with no parameter. Otherwise
    /// dPara is deserialized into that type, and the dialog opens only if CheckBuildingExist
    /// approves. When it does not, CheckBuildingExist has already sent the player to build the
    /// missing building.
    /// </summary>
    public void LHGotoDialog(LPDialog lpdobj)
    {
        UIManager.inst.CloseDlg(null);
        Type paraType = Utils.GetType(lpdobj.dParaClassName);
        if (paraType == null)
        {
            StartCoroutine(OpenTarDialog(lpdobj.dType));
        }
        else
        {
            object para = JsonReader.Deserialize(lpdobj.dPara, paraType);
            bool buildingExists = CheckBuildingExist(lpdobj.dType, para);
            if (buildingExists)
            {
                // The `as` cast passes null to the dialog when the deserialized object is not a
                // DialogParameter.
                StartCoroutine(OpenTarDialog(lpdobj.dType, para as Dialog.DialogParameter));
            }
        }
    }

    /// <summary>
    /// Returns true for every dialog type other than the research and troop-training ones. For
    /// those it returns false when the needed building is missing, after starting LHGotoBuild to
    /// place that building.
    /// </summary>
    private bool CheckBuildingExist(string dialogType, object paraObj)
    {
        var retValue = true;
        BuildingController bc = null;
        switch (dialogType)
        {
            case "Research/ResearchTreeDlg":
            case "Research/ResearchDetailDlg":
                bc = CitadelSystem.inst.GetUniversity();
                if (null != bc)
                {
                    retValue = true;
                }
                else
                {
                    // Zone 2 is the value the other fallbacks pick for buildings whose City_Zone
                    // is not "rural".
                    var lpb = new LPBuild { zone = 2, buildingType = "university" };
                    LHGotoBuild(lpb);
                    retValue = false;
                }
                break;
            case "Barracks/TrainTroopDlg":
                var para = paraObj as TrainTroopDlg.Parameter;
                var unitID = para.UnitID;
                // A training request with no unit id skips the building check and lets the dialog
                // open.
                if (unitID == null)
                {
                    return true;
                }
                bc = CitadelSystem.inst.GetTrainBuildingbyUnitID(unitID);
                if (null != bc)
                {
                    retValue = true;
                }
                else
                {
                    // Asks which building type trains this unit, so the placement hint targets the
                    // right building.
                    var newtype = CitadelSystem.inst.GetBuildingTypebyUnitID(unitID);
                    var lpb = new LPBuild { zone = 2, buildingType = newtype };
                    LHGotoBuild(lpb);
                    retValue = false;
                }
                break;
        }

        return retValue;
    }

    /// <summary>
    /// Build requests are converted into a plot focus, so placement always goes through the
    /// FocusPlot coroutine.
    /// </summary>
    public void LHGotoBuild(LPBuild lpbobj)
    {
        UIManager.inst.CloseDlg(null);
        var fplot = new LPFocusPlot();
        fplot.Zone = lpbobj.zone;
        fplot.buildingType = lpbobj.buildingType;
        StartCoroutine(FocusPlot(fplot));
    }

    /// <summary>
    /// Presses the kingdom map button only when the current mode does not match the march's world
    /// (pit mode for pit worlds, PVP mode otherwise). It then opens the army circle for the march
    /// and closes dialogs.
    /// </summary>
    public void LHGotoTroop(LPTroop lptobj)
    {
        MarchData marchData = DBManager.inst.DB_March.Get(lptobj.marchId);

        if (MapUtils.IsPitWorld(marchData.worldId))
        {
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PitMode)
            {
                UIManager.inst.publicHUD.OnKingdomMapBtnPressed();
            }
        }
        else
        {
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
            {
                UIManager.inst.publicHUD.OnKingdomMapBtnPressed();
            }
        }

        UIManager.inst.OpenKingdomArmyCircle(lptobj.marchId, null);
        UIManager.inst.CloseDlg(null);
    }

    public void LHGotoTile(LPTile lptobj)
    {
        // Targets the player cannot travel to show a three-second toast and stop before any mode
        // change.
        bool canGo = MapUtils.CanGotoTarget(lptobj.k);

        if (!canGo)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_kingdom_target_different_kingdom"), null, 3f, true);
            return;
        }

        if (MapUtils.IsPitWorld(lptobj.k))
        {
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PitMode)
            {
                UIManager.inst.publicHUD.OnKingdomMapBtnPressed();
            }
        }
        else
        {
            if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
            {
                UIManager.inst.publicHUD.OnKingdomMapBtnPressed();
            }
        }

        // The target coordinate is stored on PVPMap statics, and the circle location is set to
        // that same coordinate.
        PVPMap.PendingGotoRequest = new Coordinate(lptobj.k, lptobj.x, lptobj.y);
        PVPMap.ShowCircle = lptobj.circle;
        PVPMap.CircleLocation = PVPMap.PendingGotoRequest;
        UIManager.inst.CloseDlg(null);
        // Clears the relocation flag only when the target kingdom is the player's own.
        if (ServerRelocationManager.Instance.IsMyKingdom(lptobj.k))
        {
            ServerRelocationManager.Instance.IsRelocating = false;
        }
    }

    /// <summary>
    /// Each string overload below deserializes its JSON into the matching request type and forwards
    /// it to the typed overload.
    /// </summary>
    void LHGotoDialog(string lpdjson)
    {
        var lpdobj = JsonReader.Deserialize<LPDialog>(lpdjson);
        LHGotoDialog(lpdobj);
    }

    void LHGotoBuild(string lpbjson)
    {
        var lpbobj = JsonReader.Deserialize<LPBuild>(lpbjson);
        LHGotoBuild(lpbobj);
    }

    void LHGotoTroop(string lptjson)
    {
        var lptobj = JsonReader.Deserialize<LPTroop>(lptjson);
        LHGotoTroop(lptobj);
    }

    void LHGotoTile(string lptjson)
    {
        var lptobj = JsonReader.Deserialize<LPTile>(lptjson);
        LHGotoTile(lptobj);
    }

    void LHFocusBuilding(string p)
    {
        var lpfbobj = JsonReader.Deserialize<LPFocusBuilding>(p);
        LHFocusBuilding(lpfbobj);
    }

    public void LHFocusBuilding(LPFocusBuilding lpfbobj)
    {
        UIManager.inst.CloseDlg(null);
        StartCoroutine(FocusBuilding(lpfbobj));
    }

    void LHFocusConstantBuilding(string p)
    {
        var lpfbobj = JsonReader.Deserialize<LPFocusConstantBuilding>(p);
        LHFocusConstantBuilding(lpfbobj);
    }

    /// <summary>
    /// Unlike most other entry points here, this one does not close open dialogs before it starts
    /// the focus coroutine.
    /// </summary>
    public void LHFocusConstantBuilding(LPFocusConstantBuilding lpfbobj)
    {
        StartCoroutine(FocusConstantBuilding(lpfbobj));
    }

    void LHFocusSpecificBuilding(string p)
    {
        var lpfbobj = JsonReader.Deserialize<LPFocusSpecificBuilding>(p);
        LHFocusSpecificBuilding(lpfbobj);
    }

    public void LHFocusSpecificBuilding(LPFocusSpecificBuilding lpfbobj)
    {
        StartCoroutine(FocusSpecificBuilding(lpfbobj));
    }

    void LHFocusPlot(string p)
    {
        var lpfpobj = JsonReader.Deserialize<LPFocusPlot>(p);
        LHFocusPlot(lpfpobj);
    }

    public void LHFocusPlot(LPFocusPlot lpfpobj)
    {
        UIManager.inst.CloseDlg(null);
        StartCoroutine(FocusPlot(lpfpobj));
    }

    void LHFocusButton(string p)
    {
        var lpfbobj = JsonReader.Deserialize<LPFocusButton>(p);
        LHFocusButton(lpfbobj);
    }

    /// <summary>
    /// Maps the button name to a HUD object, a hide scale and a hint mode. An unrecognized name
    /// leaves tarObj null, so after closing dialogs nothing else happens.
    /// </summary>
    public void LHFocusButton(LPFocusButton lpfbobj)
    {
        UIManager.inst.CloseDlg(null);
        GameObject tarObj = null;
        // Passed to HintPrefab.Init; this method uses the values 0, 2 and 3.
        int mode = 0;
        var isKingdom = false;
        var scale = 1f;
        switch (lpfbobj.buttonName)
        {
            case BtnQuest:
                {
                    scale = .3f;
                    tarObj = UIManager.inst.publicHUD.mQuestBtn;
                }
                break;
            case BtnAlliance:
                {
                    scale = .3f;
                    tarObj = UIManager.inst.publicHUD.mAllianceBtn;
                }
                break;
            case BtnKingdom:
                {
                    scale = .4f;
                    tarObj = UIManager.inst.publicHUD.mKingdomBtn;
                    mode = 3;
                    isKingdom = true;
                }
                break;
            case BtnHero:
                {
                    scale = .3f;
                    tarObj = UIManager.inst.publicHUD.heroMiniDlg.heroPortrait.gameObject;
                    mode = 2;
                }
                break;
            case BtnSearch:
                {
                    scale = .25f;
                    tarObj = UIManager.inst.publicHUD.mQuickSearchButton.gameObject;
                }
                break;
            case BtnGroupQuest:
                {
                    scale = .25f;
                    tarObj = UIManager.inst.publicHUD.mGroupQuestBtn.gameObject;
                }
                break;
            case BtnGold:
                {
                    scale = .25f;
                    mode = 2;
                    // This name has no field on the HUD, so the object is found as a child named
                    // "RunesBtn".
                    tarObj = Utils.FindChild(UIManager.inst.publicHUD.gameObject, "RunesBtn");
                }
                break;
        }

        if (tarObj != null)
        {
            // Prefers a child called "icon", then "Icon", then the button itself as the hint
            // parent.
            var icon = Utils.FindChild(tarObj, "icon");

            if (icon == null)
            {
                icon = Utils.FindChild(tarObj, "Icon");
            }

            if (icon == null)
            {
                icon = tarObj;
            }

            // The scale and title are packed into a hashtable and serialized to JSON, which
            // becomes the hint's Para.
            var parameterHashtable = new Hashtable();
            parameterHashtable.Add("hideScale", scale);
            parameterHashtable.Add("titleId", lpfbobj.titleId);
            var para = Utils.Object2Json(parameterHashtable);
            MountHint(icon.transform, mode, para);
            // In PVP mode the kingdom map is also moved back to the player's city location.
            if (isKingdom && GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode)
            {
                PVPSystem.Instance.Map.GotoLocation(PlayerData.inst.CityData.Location, false);//reset kingdomMapPostion
            }
        }
    }

    void LHGotoUpgrade(string lpujson)
    {
        var lpuobj = JsonReader.Deserialize<LPUpgrade>(lpujson);
        LHGotoUpgrade(lpuobj);
    }

    /// <summary>
    /// Upgrade requests focus the highest existing building still below the target level, through
    /// FocusTarLvlBuilding.
    /// </summary>
    public void LHGotoUpgrade(LPUpgrade lpuobj)
    {
        UIManager.inst.CloseDlg(null);
        StartCoroutine(FocusTarLvlBuilding(lpuobj));
    }

    void LHFocusGeneric(string p)
    {
        var lpgfobj = JsonReader.Deserialize<LPFocusGeneric>(p);
        LHFocusGeneric(lpgfobj);
    }

    /// <summary>
    /// Finds the target by name with GameObject.Find; when nothing is found, MountHint receives
    /// null and returns at once.
    /// </summary>
    public void LHFocusGeneric(LPFocusGeneric lpfbobj)
    {
        UIManager.inst.CloseDlg(null);
        var go = GameObject.Find(lpfbobj.targetName);
        MountHint(null != go ? go.transform : null);
    }

    /// <summary>
    /// coroutine types below
    /// </summary>

    private IEnumerator OpenUpgradeDialog(LPUpgrade lpuobj)
    {
        // A highest level of -1 means no building of this type exists. In that case the level-1
        // config row supplies the zone for a build request, where "rural" gives zone 1 and
        // anything else gives zone 2.
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        var highestlvl = CityManager.inst.GetHighestBuildingLevelFor(lpuobj.buildingType);
        if (highestlvl == -1)
        {
            var bi = ConfigManager.inst.DB_Building.GetData(lpuobj.buildingType, 1);
            var lpb = new LPBuild();
            lpb.zone = "rural" == bi.City_Zone ? 1 : 2;
            LHGotoBuild(lpb);
        }
        else
        {
            var bi = ConfigManager.inst.DB_Building.GetData(lpuobj.buildingType, highestlvl);
            var bc = CitadelSystem.inst.GetBuildControllerFromBuildingInfo(bi);
            if (null != bc)
            {
                // Clears the old selection before setting the three static selection fields, so
                // they all point at the same building before the construction dialog opens.
                BuildingController.UnselectBuilding();
                BuildingController.mSelectedBuilding = bc.gameObject;
                BuildingController.mSelectedBuildingItem = bc.mBuildingItem;
                BuildingController.mSelectedBuildingController = bc;
                StartCoroutine(OpenTarDialog("BuildingConstruction", new BuildingConstruction.Parameter { buildingid = lpuobj.buildingType, tarLevel = lpuobj.TarLvl }));
            }
        }
    }

    /// <summary>
    /// Picks any idle plot in the zone (null building type) and passes the building type to the
    /// hint as its Para.
    /// </summary>
    private IEnumerator OpenBuildDialog(LPBuild lpbobj)
    {
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        while (!CitadelSystem.inst.Initialized) { yield return null; }
        yield return new WaitForEndOfFrame();
        var tarZone = lpbobj.zone;
        var cpc = CityPlotController.GetIdlePlot(tarZone, null);
        if (null != cpc)
        {
            var tarTran = cpc.transform;
            var tarType = lpbobj.buildingType;
            MountHint(tarTran, 0, tarType);
        }
    }

    /// <summary>
    /// Asks for an idle plot suited to the building type. If one exists, it mounts the hint and
    /// restarts the tip timer; otherwise it shows a popup saying the area is full.
    /// </summary>
    private IEnumerator FocusPlot(LPFocusPlot lpfpobj)
    {
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        while (!CitadelSystem.inst.Initialized) { yield return null; }
        yield return new WaitForEndOfFrame();
        UIManager.inst.CloseCityTouchCircle();
        var tarZone = lpfpobj.Zone;
        var cpc = CityPlotController.GetIdlePlot(tarZone, lpfpobj.buildingType);
        if (null != cpc)
        {
            var tarTran = cpc.transform;
            var tarType = lpfpobj.buildingType;
            MountHint(tarTran, 0, tarType);
            // Mounted = true inside MountHint stops the stopwatch, so this call starts it again
            // and the periodic tip check keeps running while this hint is shown.
            StartTipCount();
        }
        else
        {
            UIManager.inst.OpenPopup("SingleButtonPopup", new SingleButtonPopup.Parameter
            {
                description = ScriptLocalization.Get("rural_area_full_description", true),
                title = ScriptLocalization.Get("alliance_uppercase_warning", true)
            });
        }
    }

    /// <summary>
    /// Does nothing when already in city mode. Otherwise the mode changes only inside the
    /// cloud-cover callback, which is why callers poll CurrentGameMode until it becomes CityMode.
    /// </summary>
    private void ChangeToCityScene()
    {
        if (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode)
            UIManager.inst.Cloud.CoverCloud(() =>
            {
                UIManager.inst.tileCamera.gameObject.SetActive(false);
                GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
            });
    }

    /// <summary>
    /// When the player has no building of this type, the level-1 config row gives its zone and the
    /// request becomes a plot focus; a missing config row ends the coroutine. Otherwise the
    /// highest-level instance is marked, with mode 1 for the stronghold and 0 for everything else.
    /// </summary>
    IEnumerator FocusBuilding(LPFocusBuilding lpfbobj)
    {
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        while (!CitadelSystem.inst.Initialized) { yield return null; }
        yield return new WaitForEndOfFrame();
        UIManager.inst.CloseCityTouchCircle();
        var highestlvl = CityManager.inst.GetHighestBuildingLevelFor(lpfbobj.buildingType);
        if (highestlvl == -1)
        {
            var bi = ConfigManager.inst.DB_Building.GetData(lpfbobj.buildingType, 1);
            if (bi == null) { yield break; }
            var lpb = new LPFocusPlot();
            lpb.Zone = "rural" == bi.City_Zone ? 1 : 2;
            lpb.buildingType = lpfbobj.buildingType;
            StartCoroutine(FocusPlot(lpb));
        }
        else
        {
            var bi = ConfigManager.inst.DB_Building.GetData(lpfbobj.buildingType, highestlvl);
            var bc = CitadelSystem.inst.GetBuildControllerFromBuildingInfo(bi);
            if (null != bc)
            {
                if ("stronghold" == bc.mBuildingItem.mType)
                {
                    MountHint(bc.transform, 1, lpfbobj.titleId);
                }
                else
                {
                    MountHint(bc.transform, 0, lpfbobj.titleId);
                }
            }
        }
    }

    /// <summary>
    /// Targets one building instance by id, passing titleId as Para only when it is non-empty.
    /// </summary>
    IEnumerator FocusSpecificBuilding(LPFocusSpecificBuilding lpfbobj)
    {
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        while (!CitadelSystem.inst.Initialized) { yield return null; }
        yield return new WaitForEndOfFrame();
        UIManager.inst.CloseCityTouchCircle();

        var bc = CitadelSystem.inst.GetBuildControllerFromBuildingID(lpfbobj.id);
        if (null != bc)
        {
            if (!string.IsNullOrEmpty(lpfbobj.titleId))
            {
                MountHint(bc.transform, 0, lpfbobj.titleId);
            }
            else
            {
                MountHint(bc.transform);
            }
        }
    }

    /// <summary>
    /// Maps each listed type string to the first matching controller component under CMP. Any other
    /// type leaves bc null, so nothing is mounted.
    /// </summary>
    IEnumerator FocusConstantBuilding(LPFocusConstantBuilding lpfbobj)
    {
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        while (!CitadelSystem.inst.Initialized) { yield return null; }
        yield return new WaitForEndOfFrame();
        UIManager.inst.CloseCityTouchCircle();

        BuildingController bc = null;
        var check = false;
        switch (lpfbobj.buildingType)
        {
            case "timer_chest":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerPost>();
                break;
            case "valut":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerVault>();
                break;
            case "black_market":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerBlackMarket>();
                break;
            case "reception":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerReception>();
                break;
            case "PARADEGROUND":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerParadeGround>();
                break;
            case "hero_parliament":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerHeroParliament>();
                break;
            case "dragon_knight_cave":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerDragonKnightCave>();
                break;
            case "knights_hall":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerDragonKnight>();
                break;
            case "tavern":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerDailyReward>();
                break;
            case "dragon_lair":
                check = true;
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerDragonLair>();
                break;
            case "activity_center":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerActivity>();
                break;
            case "merlin_tower":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerMerlinTower>();
                break;
            case "merlin_trial":
                bc = CitadelSystem.inst.CMP.GetComponentInChildren<BuildingControllerMerlinTrials>();
                break;
        }

        if (null != bc)
        {
            if (!string.IsNullOrEmpty(lpfbobj.titleId))
            {
                // For dragon_lair with no dragon data, the title is blanked on the request object
                // itself, and the hint then gets an empty string rather than the index.
                if (check && PlayerData.inst.dragonData == null) {
                    lpfbobj.titleId = string.Empty;
                }
                MountHint(bc.transform, 0, lpfbobj.titleId);
            }
            else
            {
                // When there is no title, the request's index becomes the hint Para instead.
                MountHint(bc.transform, 0, lpfbobj.index);
            }
        }
    }

    /// <summary>
    /// Collects buildings of the type that are below TarLvl and marks the highest of them. For
    /// example, with levels 3, 7 and 9 and TarLvl 8, the candidates are 7 and 3 and the level-7
    /// building is chosen. With no candidates it falls back to a plot focus, as FocusBuilding does.
    /// </summary>
    IEnumerator FocusTarLvlBuilding(LPUpgrade lpuobj)
    {
        ChangeToCityScene();
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.CityMode) { yield return null; }
        while (!CitadelSystem.inst.Initialized) { yield return null; }
        yield return new WaitForEndOfFrame();
        UIManager.inst.CloseCityTouchCircle();
        var findtarget = false;

        List<BuildingController> tarBC = new List<BuildingController>();
        var bcs = CitadelSystem.inst.GetBuildingsByType(lpuobj.buildingType);
        foreach (var item in bcs)
        {
            if (item.mBuildingItem.mLevel < lpuobj.TarLvl)
            {
                tarBC.Add(item);
                findtarget = true;
            }
        }

        if (tarBC.Count > 1)
        {
            tarBC.Sort((b1, b2) =>
            {
                // Subtracting b1 from b2 sorts by level from highest to lowest, so tarBC[0] is the
                // candidate closest to the target level.
                return (int)(b2.mBuildingItem.mLevel - b1.mBuildingItem.mLevel);
            });
        }

        if (findtarget)
        {
            if ("stronghold" == tarBC[0].mBuildingItem.mType)
            {
                if (!string.IsNullOrEmpty(lpuobj.titleId))
                {
                    MountHint(tarBC[0].transform, 1, lpuobj.titleId);
                }
                else
                {
                    MountHint(tarBC[0].transform, 1);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(lpuobj.titleId))
                {
                    MountHint(tarBC[0].transform, 0, lpuobj.titleId);
                }
                else
                {
                    MountHint(tarBC[0].transform);
                }
            }
        }
        else
        {
            var bi = ConfigManager.inst.DB_Building.GetData(lpuobj.buildingType, 1);
            if (bi == null) { yield break; }
            var lpb = new LPFocusPlot();
            lpb.Zone = "rural" == bi.City_Zone ? 1 : 2;
            lpb.buildingType = lpuobj.buildingType;
            StartCoroutine(FocusPlot(lpb));
            yield break;
        }
    }

    /// <summary>
    /// The setter acts only on a real change, and the branch tests the old value. Going false to
    /// true resets and stops the stopwatch, so OnSecond stays quiet while a hint is shown. Going
    /// true to false resets and starts it, so the five-second count begins again.
    /// </summary>
    public bool Mounted
    {
        get { return mounted; }

        set
        {
            if (mounted != value)
            {
                sw.Reset();
                if (mounted)
                {
                    sw.Start();
                }
                else
                {
                    sw.Stop();
                }
                mounted = value;
            }
        }
    }

    /// <summary>
    /// A null parent returns at once. Otherwise the shared hint is created on first use, reparented
    /// to the target with unit scale and zero local position, and activated. Para must be set
    /// before Init(mode). One camera argument set, built from the camera's zoom smoothing and the
    /// hint's focusTime, is pushed for the cityCamera_onDragStart handler to pop.
    /// </summary>
    public void MountHint(Transform parent, int mode = 0, object para = null)
    {
        if (null == parent)
        {
            return;
        }
        if (null == hint)
        {
            hint = UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad(hintRes, null)) as GameObject;
        }
        hint.transform.parent = null;
        hint.transform.parent = parent;
        hint.transform.localScale = Vector3.one;
        hint.transform.localPosition = Vector3.zero;
        hint.SetActive(true);
        var hintPrefab = hint.GetComponent<HintPrefab>();
        hintPrefab.Para = para;
        hintPrefab.Init(mode);
        var ucc = UIManager.inst.cityCamera;
        CityCamera.CameraArgs cca = new CityCamera.CameraArgs();
        cca.zoomFactor = ucc.zoomSmoothFactor;
        cca.dragFactor = hintPrefab.focusTime;
        ucc.PushArg(cca);

        Mounted = true;
    }

    /// <summary>
    /// Searches inactive children too, and disposes only the first HintPrefab found. If the parent
    /// has no hint, Mounted is left unchanged.
    /// </summary>
    public void DisposeHint(Transform parent)
    {
        if (null == parent)
        {
            return;
        }

        //destory if there is a hintprefab
        var hints = parent.GetComponentsInChildren<HintPrefab>(true);
        if (0 != hints.Length)
        {
            Mounted = false;
            hints[0].Dispose();
        }
    }

    /// <summary>
    /// Checks only the hint's own active flag, not whether its parents are active.
    /// </summary>
    public bool IsRunning()
    {
        if (null != hint && hint.activeSelf)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Disposes the hint's HintPrefab without touching Mounted, so the tip timer stays in whatever
    /// state it was in.
    /// </summary>
    public void DisposeHintAnyway()
    {
        if (null != hint)
        {
            var hintPrefab = hint.GetComponent<HintPrefab>();
            hintPrefab.Dispose();
        }
    }

    /// <summary>
    /// Waits until the city has left its zoom state before opening the dialog.
    /// </summary>
    IEnumerator OpenTarDialog(
        string dialogType, UI.Dialog.DialogParameter dp = null)
    {
        while (CitadelSystem.inst.IsInZoomState)
            yield return null;
        UIManager.inst.OpenDlg(dialogType, dp, true, true, true);
    }

    /// <summary>
    /// Plain flag with no side effects in this class.
    /// </summary>
    public bool NeedGuide
    {
        get
        {
            return needGuide;
        }

        set
        {
            needGuide = value;
        }
    }
}
