/*
 * Loads, shows, hides and tears down the city scene, and maps city building data onto building
 * GameObjects. PreloadCity or Show loads the background and the city map prefab. InitCity, reached
 * through Init, subscribes to CityManager events so that each building item becomes a
 * BuildingController tracked in gobBuildings, which every lookup here scans. The camera focus
 * helpers save the city camera's smoothing factors and zoom, and BackToOriStats puts them back.
 * HUD buttons and building buttons open dialogs, and when the splash screen hides, OpenSignInPopUp
 * stops at the first matching branch of an ordered chain of checks. Call order matters: InitCity
 * dereferences mCMP and citybggo, so a load must finish first, and Dispose unhooks the handlers
 * and destroys the singleton.
 */
using UnityEngine;
using UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class CitadelSystem : MonoBehaviour
{
    /// <summary>
    /// True from the first Goto until BackToOriStats restores the camera. While it is set, Goto
    /// does not cache the factors again, so the cached values stay the ones from before focusing
    /// began.
    /// </summary>
    private bool _inFocusState;
    /// <summary>
    /// Holds the camera's dragSmoothEaseFactor from before focusing. In its boundary branch
    /// BackToOriStats reads 0 as "nothing cached" and writes 0 back after restoring.
    /// </summary>
    private float _dragFactorCache;
    /// <summary>
    /// Holds the camera's zoomSmoothFactor from before focusing, with the same 0 convention as
    /// _dragFactorCache.
    /// </summary>
    private float _zoomFactorCache;
    /// <summary>
    /// City map prefab instance. It is null until PreloadCity or Show loads CurrentCityMapPath, and
    /// a hard Dispose sets it back to null. MapRoot, BuildingRoot and most methods here read
    /// through it without a null check.
    /// </summary>
    private CityMapPrefabs mCMP;
    public  PublicHUD mPublicHUD;
    /// <summary>
    /// Goto writes this into both the drag and the zoom smoothing factors of the city camera for as
    /// long as a focus lasts.
    /// </summary>
    public float mFocusTime = 0.1f;

    private Vector2 _targetMapRoot = new Vector2(0, 0);

    /// <summary>
    /// Reads through mCMP, so it throws a NullReferenceException if the map prefab has not been
    /// loaded yet.
    /// </summary>
    public GameObject MapRoot { get => mCMP.MapRoot; }
    public CityMapPrefabs CMP { get => mCMP; set => mCMP = value; }

    public Transform BuildingRoot { get => mCMP.BuildingRoot.transform; }
    public BuildingController MStronghold { get => mStronghold; }
    public BuildingController WatchTower { get => mWatchTower;}
    public List<GameObject> GobBuildings { get => gobBuildings; }
    public const float buildingOffset = 2000f;
    /// <summary>
    /// InitCity uses this as the Y coordinate where it parks the four resource collection effects.
    /// </summary>
    public const float SceneUIZOffset = -5000f;

    /// <summary>
    /// Holds the building GameObjects the city tracks: the fixed buildings that InitCity adds and
    /// the spawned ones that UpdateGoBuildings adds. Every lookup scans it in order.
    /// OnDestroyBuilding removes single entries and DisposeBuildings clears it.
    /// </summary>
    private List<GameObject> gobBuildings = new List<GameObject>();

    public CityTroopsAnimManager cityTroopAnimManager;
    public ParadeGroundManager paradeGroundManager;
    private GameObject m3DPeopleRoot;

    private static CitadelSystem _singleton = null;

    /// <summary>
    /// On first access it creates a GameObject named CitadelSystem that carries this component and
    /// a DontDestroy component, so the getter never returns null. Dispose clears _singleton, so the
    /// next access builds a fresh instance with no map loaded.
    /// </summary>
    public static CitadelSystem inst
    {
        get
        {
            if (_singleton == null)
            {
                GameObject go = new GameObject();
                _singleton = go.AddComponent<CitadelSystem>();
                go.AddComponent<DontDestroy>();
                go.name = "CitadelSystem";
            }
            return _singleton;
        }
    }

    /// <summary>
    /// Scans gobBuildings linearly and compares each building item's slot id. Entries without a
    /// building item, such as the parade ground, are skipped. An empty list gives false.
    /// </summary>
    internal bool CheckSlotHasBuilding(int slotId)
    {
        foreach (var gob in gobBuildings)
        {
            var b = gob.GetComponent<BuildingController>();
            if (b.mBuildingItem != null && slotId == b.mBuildingItem.mSlotid)
                return true;
        }

        return false;
    }

    /// <summary>
    /// FocusConstructionBuilding fills this record with the camera position and orthographic size.
    /// isreord marks that a restore is pending. While it is true, FocusConstructionBuilding returns
    /// at once, so a second focus cannot overwrite the saved state.
    /// </summary>
    private CameraPara cp = new CameraPara();

    class CameraPara
    {
        public Vector3 cwpos;
        public float zoom;
        public bool isreord;
    }

    /// <summary>
    /// Converts a screen position to world space with the 2D UI camera and passes the result to
    /// Goto as the point where obj should appear.
    /// </summary>
    public void FocusUIPoint(GameObject obj,Vector3 offset)
    {
        Vector3 nTarget = UI.UIManager.inst.ui2DCamera.GetComponent<Camera>().ScreenToWorldPoint(offset);
        Goto(obj, nTarget);
    }

    /// <summary>
    /// Same as FocusUIPoint, but the screen position is converted with the city camera.
    /// </summary>
    public void FocusCityMapPoint(GameObject obj, Vector3 offset)
    {
        Vector3 nTarget = UI.UIManager.inst.cityCamera.GetComponent<Camera>().ScreenToWorldPoint(offset);
        Goto(obj, nTarget);
    }

    public void Goto(GameObject obj,Vector3 offset)
    {
        // Shifts the camera by the distance between the object and the offset point. Example:
        // camera (0,0), object (100,50), offset (20,10) gives target (80,40), so the object ends
        // up where the offset point was.
        Vector3 wantpos = UI.UIManager.inst.cityCamera.transform.position + obj.transform.position - offset;

        var cc = UI.UIManager.inst.cityCamera;
        // Only the target position is set here; how fast the camera glides there comes from the
        // smoothing factors below.
        cc.SetTargetPosition(wantpos, true, true);
        // The factors are cached only on the first focus. A second Goto before a restore would
        // otherwise store mFocusTime as the "original" value.
        if (!_inFocusState)
        {
            _zoomFactorCache = cc.zoomSmoothFactor;
            _dragFactorCache = cc.dragSmoothEaseFactor;
            _inFocusState = true;
            cc.dragSmoothEaseFactor = mFocusTime;
            cc.zoomSmoothFactor = mFocusTime;
        }
    }

    /// <summary>
    /// InitCity subscribes this handler to CityPlotController.onPlotClicked, after clearing that
    /// delegate, so this is the only plot click handler.
    /// </summary>
    private void OnPlotClicked(int zoneType, GameObject targetPlot,string buildingType)
    {
        BuildingController.UnselectBuilding();
        OnBuildBuilding(zoneType, targetPlot,buildingType);
        AudioManager.Instance.PlaySound("sfx_city_click_space", false);
    }

    private void OnBuildBuilding(int zoneType, GameObject targetPlot,string buildingType)
    {
        BuildingController.UnselectBuilding();

        // Sends the zone, the plot object and the requested building type to the construction
        // chooser dialog.
        UIManager.inst.OpenDlg("Construction/ConstructionSelectDlg", new ConstructionSelectDlg.Parameter()
        {
            zone = zoneType,
            targetPlot = targetPlot,
            buildingType = buildingType
        }, true, true, true);
    }

    private void OnForgeBtnPressed()
    {
        UIManager.inst.OpenDlg("Equipment/EquipmentForgeDlg", null, true, true, true);
    }

    private void OnArmoryBtnPressed()
    {
        UIManager.inst.OpenDlg("Equipment/EquipmentTreasuryDlg", null, true, true, true);
    }

    private void OnEnhanceBtnPressed()
    {
        UIManager.inst.OpenDlg("Equipment/EquipmentEnhanceDlg", null, true, true, true);
    }

    /// <summary>
    /// Needs BuildingController.mSelectedBuildingItem to be set, or it throws. The stronghold gets
    /// the BuildingInfoStronghold parameter type and every other type gets BuildingInfoBaseDlg's.
    /// The dialog asset name comes from BuildingInfoUtils for both.
    /// </summary>
    public void OnBuildingInfoPressed()
    {
        switch (BuildingController.mSelectedBuildingItem.mType)
        {
            case "stronghold":
                UIManager.inst.OpenDlg(BuildingInfoUtils.GetAssetName(BuildingController.mSelectedBuildingItem.mType), new BuildingInfoStronghold.Parameter()
                {
                    buildingItem = BuildingController.mSelectedBuildingItem
                }, true, true, true);
                break;
            default:
                UIManager.inst.OpenDlg(BuildingInfoUtils.GetAssetName(BuildingController.mSelectedBuildingItem.mType), new BuildingInfoBaseDlg.Parameter()
                {
                    buildingItem = BuildingController.mSelectedBuildingItem
                }, true, true, true);
                break;
        }
    }

    public void OnCityInfoBtnPressed()
    {
        UI.UIManager.inst.OpenPopup("CityStatsPopup", null);
    }

    private void LockHUD()
    {
        mPublicHUD.LockButtons();
    }

    private void UnlockHUD()
    {
        mPublicHUD.UnlockButtons();
    }

    private void OnMessagesBtn()
    {
        UIManager.inst.OpenDlg("Mail/MailMainDlg", null, true, true, true);
    }

    private void OnItemsBtn()
    {
        UIManager.inst.OpenDlg("ItemStore/ItemStoreDlg", null, true, true, true);
    }

    /// <summary>
    /// Gets the config row for the selected building at its current level and opens the
    /// construction dialog targeting level + 1.
    /// </summary>
    private void OnUpgradeBuildingPressed()
    {
        long level = BuildingController.mSelectedBuildingItem.mLevel;
        BuildingInfo info = GetCurSelectedBuildingInfo();
        string imagePath = info.Building_ImagePath + "_l" + CityManager.inst.GetIconLevelFromBuildingLevel(level + 1, null).ToString();
        // Upgrading the stronghold from level 5 to 6 first goes through ShowPeaceShieldWarning.
        // Example: a stronghold at level 5 with a fresher peace shield opens the dialog with
        // tarLevel 6 only after the player confirms.
        if ("stronghold" == BuildingController.mSelectedBuildingItem.mType && level == 5)
        {
            ShowPeaceShieldWarning(() =>
            {
                // tarLevel is read inside the callback, so it uses the selected item's level at
                // confirm time, not the level when the button was pressed.
                UIManager.inst.OpenDlg("BuildingConstruction", new BuildingConstruction.Parameter()
                {
                    buildingid = info.Type,
                    tarLevel = BuildingController.mSelectedBuildingItem.mLevel + 1
                }, true, true, true);
            });
            return;
        }

        UIManager.inst.OpenDlg("BuildingConstruction", new BuildingConstruction.Parameter()
        {
            buildingid = info.Type,
            tarLevel = BuildingController.mSelectedBuildingItem.mLevel + 1
        }, true, true, true);
    }

    /// <summary>
    /// Runs callBack directly unless the player's peace shield job is marked "fresher", in which
    /// case the callback waits for a yes/no confirmation. A null callBack is allowed.
    /// </summary>
    public void ShowPeaceShieldWarning(Action callBack)
    {
        long jobId = PlayerData.inst.playerCityData.peaceShieldJobId;
        // A job id of 0 means there is no peace shield job, so the callback runs at once.
        if (jobId == 0)
        {
            if (callBack != null)
                callBack();
            return;
        }

        JobHandle job = JobManager.Instance.GetJob(jobId);
        bool isFresher = false;
        // A job that is missing, or whose Data is not a Hashtable with a "fresher" key, counts as
        // not fresher.
        if (job != null && job.Data != null)
        {
            Hashtable jobData = job.Data as Hashtable;
            if (jobData != null && jobData.ContainsKey("fresher"))
            {
                // bool.Parse accepts only "True" or "False" in any letter case, and throws on
                // anything else.
                isFresher = bool.Parse(jobData["fresher"].ToString());
            }
        }

        if (isFresher)
        {
            UIManager.inst.OpenPopup("ConfirmWithPeaceShield", new ConfirmWithPeaceShieldPopup.Parameter()
            {
                setType = DoubleButtonPopup.SetType.All,
                title = I2.Loc.ScriptLocalization.Get("upgrade_stronghold_lv6_ warning_title", true),
                description = I2.Loc.ScriptLocalization.Get("upgrade_stronghold_lv6_ warning_description", true),
                leftButtonText = I2.Loc.ScriptLocalization.Get("id_uppercase_no", true),
                rightButtonText = I2.Loc.ScriptLocalization.Get("id_uppercase_yes", true),
                leftButtonClickEvent = null,
                rightButtonClickEvent = () =>
                {
                    if (callBack != null)
                        callBack();
                }
            });
        }
        else if (callBack != null)
        {
            callBack();
        }
    }

    private bool isInZoomState;
    /// <summary>
    /// True while a construction focus zoom is active. FocusConstructionBuilding sets it and
    /// BackToOriStats clears it.
    /// </summary>
    public bool IsInZoomState { get {return isInZoomState; } set { isInZoomState = value; } }
    /// <summary>
    /// Moves and zooms the city camera so that obj appears under the screen position of the UI
    /// widget tar, measured at the new zoom. The previous camera state is saved in cp for
    /// BackToOriStats.
    /// </summary>
    public void FocusConstructionBuilding(GameObject obj,UIWidget tar,float zoom = 0)
    {
        // Only one focus can be pending at a time, because a nested focus would overwrite the
        // position and zoom that a restore needs.
        if (cp.isreord) return;

        IsInZoomState = true;

        var cc = UIManager.inst.cityCamera;
        var camera = UIManager.inst.cityCamera.GetComponent<Camera>();

        float current = camera.orthographicSize;
        // The default zoom of 0 clamps to zoomMinDis, so calling without a zoom focuses at the
        // minimum distance.
        float result = Mathf.Clamp(zoom, cc.zoomMinDis, cc.zoomMaxDis);
        // The orthographic size is set to the target zoom only for a moment, so that converting
        // the viewport point below gives the world point at that zoom. It is then put back so the
        // camera can ease there through TargetZoom.
        camera.orthographicSize = result;

        // The widget's position is converted to a 0-to-1 viewport point through the 2D UI camera,
        // then back to world space through the city camera at the target zoom.
        var vp = UIManager.inst.ui2DCamera.WorldToViewportPoint(tar.transform.position);

        var wp = camera.ViewportToWorldPoint(vp);
        camera.orthographicSize = current;

        cp.cwpos = cc.transform.position;
        // Saves the size from before the temporary change, so the zoom that gets restored is the
        // real starting zoom.
        cp.zoom = current;
        cp.isreord = true;

        // Turning the camera boundary off lets the camera move past its normal limits while
        // focused. BackToOriStats uses this flag to tell which path to take.
        cc.UseBoundary = false;
        cc.TargetZoom = result;

        Goto(obj, wp);
    }

    /// <summary>
    /// Coroutine that undoes Goto and FocusConstructionBuilding. With the boundary still on, only
    /// Goto ran, so it restores the cached smoothing factors at once. With the boundary off, it
    /// waits until no dialog is open, moves and zooms back to the saved state, and waits for camera
    /// input to unlock before turning the boundary on and restoring the factors.
    /// </summary>
    public IEnumerator BackToOriStats()
    {
        var cc = UIManager.inst.cityCamera;
        if (cc.UseBoundary)
        {
            // A cache of 0 means Goto never stored a value, so the camera's current factor is left
            // alone.
            if (_zoomFactorCache != 0)
            {
                cc.zoomSmoothFactor = _zoomFactorCache;
                _zoomFactorCache = 0;
            }
            if (_dragFactorCache != 0)
            {
                cc.dragSmoothEaseFactor = _dragFactorCache;
                _dragFactorCache = 0;
            }
            _inFocusState = false;

            // A pending zoom record is dropped here and only the zoom is restored, because the
            // boundary path never moved the camera past its limits.
            if (cp.isreord)
            {
                cp.isreord = false;
                cc.TargetZoom = cp.zoom;

                IsInZoomState = false;
            }
            yield break;
        }

        // While any dialog is open, or nothing was recorded, the state is left as it is. isreord
        // stays true, so a later call can still restore it.
        if (UIManager.inst.dialogStackCount != 0 || !cp.isreord)
        {
            yield break;
        }

        cp.isreord = false;
        cc.TargetZoom = cp.zoom;
        cc.SetTargetPosition(cp.cwpos, true, true);
      
        // Polls once per frame until IsInputLocked returns false, so the boundary and factors come
        // back only after that.
        while (cc.IsInputLocked())
        {
            yield return null;
        }

        cc.UseBoundary = true;
        cc.zoomSmoothFactor = _zoomFactorCache;
        cc.dragSmoothEaseFactor = _dragFactorCache;
        _inFocusState = false;

        IsInZoomState = false;
        yield break;
    }

    /// <summary>
    /// Starts BackToOriStats as a coroutine on the singleton, whichever instance this is called on.
    /// </summary>
    public void MoveCameraBackToNormal()
    {
        inst.StopCoroutine(inst.BackToOriStats());
        inst.StartCoroutine(inst.BackToOriStats());
    }

    /// <summary>
    /// Builds the config key as type + "_" + level, for example "farm_3" for a level 3 farm, and
    /// looks it up in DB_Building. With nothing selected it returns null.
    /// </summary>
    public BuildingInfo GetCurSelectedBuildingInfo()
    {
        if (BuildingController.mSelectedBuildingItem == null) return null;
        string type = BuildingController.mSelectedBuildingItem.mType;
        long lvl = BuildingController.mSelectedBuildingItem.mLevel;
        string key = type + "_" + lvl;
        return ConfigManager.inst.DB_Building.GetData(key);
    }

    /// <summary>
    /// Sends the selected building's id and type, so the training dialog knows which building
    /// trains the troops.
    /// </summary>
    private void OnTrainTroopsPressed()
    {
        var param = new TrainTroopDlg.Parameter();
        param.BuildingID = BuildingController.mSelectedBuildingItem.mID;
        param.BuildingType = BuildingController.mSelectedBuildingItem.mType;
        UIManager.inst.OpenDlg("Barracks/TrainTroopDlg", param, true, true, true);
    }

    private void OnHospitalBtnPressed()
    {
        UIManager.inst.OpenDlg("HospitalHealDlg", null, true, true, true);
    }

    private void OnRallyBtnPressed()
    {
        BuildingController.UnselectBuilding();
        UIManager.inst.OpenDlg("Alliance/AllianceWarMainDlg", null, true, true, true);
    }

    private void OnReinforceBtnPressed()
    {
        BuildingController.UnselectBuilding();
        UIManager.inst.OpenDlg("EmbassyDlg", null, true, true, true);
    }

    private void OnTradeBtnPressed()
    {
        BuildingController.UnselectBuilding();
        // Opens the alliance trade dialog only when some marketplace has a level above 0, and
        // otherwise opens the dialog for having no marketplace.
        if (CityManager.inst.GetHighestBuildingLevelFor("marketplace") > 0)
            UI.UIManager.inst.OpenDlg("Alliance/AllianceTradeDlg", null, true, true, true);
        else
            UI.UIManager.inst.OpenDlg("NoMarketplaceDlg", null, true, true, true);
    }

    /// <summary>
    /// 联盟互助
    /// </summary>
    private void OnGoodsTradeBtnPressed()
    {
        // Without alliance data the player is sent to the alliance join guide instead of the
        // mutual aid dialog.
        if (PlayerData.inst.allianceData != null)
        {
            UIManager.inst.OpenDlg("Alliance/AllianceMutualAidDlg", null, true, true, true);
        }
        else
        {
            UIManager.inst.OpenDlg("Alliance/AllianceJoinGuideDlg", null, true, true, true);
        }
    }

    private void OnResearchBtnPressed()
    {
        UIManager.inst.OpenDlg("Research/ResearchBaseDlg", null, true, true, true);
    }

    public void OnLegendStationPressed()
    {
        UIManager.inst.OpenDlg("Legend/LegendTowerDlg", null, true, true, true);
    }

    /// <summary>
    /// 传说招募
    /// </summary>
    public void OnrecruitLegendPressed()
    {
        UIManager.inst.OpenDlg("Legend/LegendRecruitmentDlg", null, true, true, true);
    }

    /// <summary>
    /// 名将列表
    /// </summary>
    public void OnownedLegendPressed()
    {
        UIManager.inst.OpenDlg("Legend/LegendListDlg", null, true, true, true);
    }
    /// <summary>
    /// 龙魂召唤
    /// </summary>
    public void OnDragonPhantomPressed()
    {
        UIManager.inst.OpenDlg("Dragon/DragonPhantomMainDlg", null, true, true, true);
    }
    /// <summary>
    /// 龙技能配置
    /// </summary>
    public void OnDragonSkillPressed()
    {
        UIManager.inst.OpenDlg("Dragon/DragonSkillDlg", null, true, true, true);
    }

    public void OnDragonSkillEnhancePressed()
    {
        UIManager.inst.OpenDlg("Dragon/DragonSkillEnhanceDlg", null, true, true, true);
    }

    public void OnboostLegendPressed()
    {
        UIManager.inst.OpenDlg("Legend/LegendExpMenuDialog", null, true, true, true);
    }

    //bt 升级
    public void OnBoostBtPressed()
    {
        UIManager.inst.OpenDlg("Boost/BoostMenu", null, true, true, true);
    }

    public void OnBuildingStatuePressed()
    {
        UIManager.inst.OpenDlg("BuildingStatue/BuildingStatueDlg", null, true, true, true);
    }

    /// <summary>
    /// Makes an inert copy of a building prefab under BuildingRoot at the given level. The collider
    /// and the controller are turned off, so raycasts do not hit the copy and the controller's
    /// Update does not run.
    /// </summary>
    private GameObject GetFAB(CityMapPrefabs CMP, GameObject prefab, int level)
    {
        GameObject go = Utils.DuplicateGOB(prefab);
        go.transform.parent = BuildingRoot;
        go.GetComponent<BuildingController>().SetLevel(level);
        go.GetComponent<Collider>().enabled = false;
        go.GetComponent<BuildingController>().enabled = false;
        return go;
    }

    /// <summary>
    /// Maps a type string to its prefab in CMP and returns an inert copy. A type with no case here,
    /// such as "walls", "stronghold" or "PARADEGROUND", logs a warning and returns null.
    /// </summary>
    public GameObject GetRawBuilding(string buildingType, int level = 1)
    {
        switch (buildingType)
        {
            case "farm":
                return GetFAB(CMP, CMP.mFarmBuilding, level);
            case "lumber_mill":
                return GetFAB(CMP, CMP.mLumberMillBuilding, level);
            case "mine":
                return GetFAB(CMP, CMP.mMineBuilding, level);
            case "house":
                return GetFAB(CMP, CMP.mHouseBuilding, level);
            case "barracks":
                return GetFAB(CMP, CMP.mBarracksBuilding, level);
            case "stables":
                return GetFAB(CMP, CMP.mStablesBuilding, level);
            case "range":
                return GetFAB(CMP, CMP.mRangeBuilding, level);
            case "sanctum":
                return GetFAB(CMP, CMP.mSanctumBuilding, level);
            case "workshop":
                return GetFAB(CMP, CMP.mWorkshopBuilding, level);
            case "forge":
                return GetFAB(CMP, CMP.mForgeBuilding, level);
            case "marketplace":
                return GetFAB(CMP, CMP.mMarketplaceBuilding, level);
            case "storehouse":
                return GetFAB(CMP, CMP.mStorehouseBuilding, level);
            case "hospital":
                return GetFAB(CMP, CMP.mHospitalBuilding, level);
            case "university":
                return GetFAB(CMP, CMP.mUniversityBuilding, level);
            case "watchtower":
                return GetFAB(CMP, CMP.mWatchTowerBuilding, level);
            case "embassy":
                return GetFAB(CMP, CMP.mEmbassyBuilding, level);
            case "war_rally":
                return GetFAB(CMP, CMP.mWarRallyBuilding, level);
            case "dragon_lair":
                return GetFAB(CMP, CMP.mDragonLairBuilding, level);
            case "fortress":
                return GetFAB(CMP, CMP.mFortressBuilding, level);
            case "military_tent":
                return GetFAB(CMP, CMP.mMilitaryTentBuildng, level);
            case "wish_well":
                return GetFAB(CMP, CMP.mWishWellBuilding, level);
        }

        D.warn("Building type {0} not found!!", buildingType);
        return null;
    }

    /// <summary>
    /// OnCreateBuilding sets this to the stronghold's controller, and MStronghold exposes it.
    /// </summary>
    private BuildingController mStronghold;
    /// <summary>
    /// OnCreateBuilding sets this to the walls' controller.
    /// </summary>
    private BuildingController mWalls;

    /// <summary>
    /// OnCreateBuilding sets this to the watchtower's controller, and WatchTower exposes it.
    /// </summary>
    private BuildingController mWatchTower;
    /// <summary>
    /// 更新城内建筑系统
    /// </summary>
    /// <param name="bc"></param>
    private void UpdateGoBuildings(BuildingController bc)
    {
        // The Contains guard keeps a controller that is reported twice from being counted twice.
        if (!gobBuildings.Contains(bc.gameObject))
            gobBuildings.Add(bc.gameObject);
        // Runs the one-time city startup when the tracked count exactly equals CityManager's
        // building count. Example: with 20 buildings listed, adding the 20th distinct object
        // triggers it. Because the test is equality, a count that goes past without ever matching
        // never triggers it.
        if (CityManager.inst.buildings.Count == gobBuildings.Count && !Initialized)
        {
            Initialized = true;
            // Only buildings that cannot move are set up here; spawned buildings call InitBuilding
            // themselves in SpawnBuildingCallback.
            InitConstBuildings();
            LinkerHub.Instance.Init();
            TimerBarManager.Instance.Startup();
            NotificationManager.Instance.CheckNotificationData();

            //继承通用机型检测器的游戏主场景，必须初始化一个配置和持有检测器实体
            AndroidMonitorChecker.CreateChecker();
        }
    }

    /// <summary>
    /// CityManager.onCreateBuilding calls this for each building item. Walls, stronghold, parade
    /// ground, watchtower and dragon lair reuse controllers that already sit in the map prefab and
    /// get fixed map locations. The other listed types are spawned from prefabs and finished in
    /// SpawnBuildingCallback. Any other type creates nothing.
    /// </summary>
    public void OnCreateBuilding(CityManager.BuildingItem buildingItem, long jobID)
    {
        string type = buildingItem.mType;
        long slotId = buildingItem.mSlotid;
        long level = buildingItem.mLevel;

        BuildingControllerNew bc = null;
        GameObject go = null;

        // With no map prefab the building is dropped. It never reaches gobBuildings, so the count
        // check in UpdateGoBuildings cannot be met by this item.
        if (null == CMP)
        {
            D.error("city map prefab has not create yet");
            return;
        }

        switch (type)
        {
            case "walls":
                bc = CMP.mWallBuilding.GetComponent<BuildingControllerNew>();
                // The item and id are bound before CheckUpgrading and UpdateGoBuildings, because
                // RefreshStats and the id lookups read them.
                bc.mBuildingItem = buildingItem;
                bc.mBuildingID = buildingItem.mID;
                bc.SetMapLocation(5L);
                mWalls = bc;
                CheckUpgrading(jobID, bc);
                UpdateGoBuildings(bc);

                break;
            case "stronghold":
                bc = CMP.mStrongholdBuilding.GetComponent<BuildingControllerNew>();
                bc.mBuildingItem = buildingItem;
                bc.mBuildingID = buildingItem.mID;
                bc.SetMapLocation(4L);
                mStronghold = bc;
                CheckUpgrading(jobID, bc);
                UpdateGoBuildings(bc);
                break;
            case "PARADEGROUND":
                // The parade ground gets no building item, so every lookup that needs
                // mBuildingItem skips it.
                bc = CMP.mParadeGround.GetComponent<BuildingControllerNew>();
                bc.SetMapLocation(6L);
                UpdateGoBuildings(bc);
                break;
            case "watchtower":
                bc = CMP.mWatchTowerBuilding.GetComponent<BuildingControllerNew>();
                bc.mBuildingItem = buildingItem;
                bc.mBuildingID = buildingItem.mID;
                bc.SetMapLocation(10L);
                mWatchTower = bc;
                CheckUpgrading(jobID, bc);
                UpdateGoBuildings(bc);
                break;
            case "dragon_lair":                
                bc = CMP.mDragonLairBuilding.GetComponent<BuildingControllerNew>();
                bc.mBuildingItem = buildingItem;
                bc.mBuildingID = buildingItem.mID;
                bc.SetMapLocation(12L);
                CheckUpgrading(jobID, bc);
                UpdateGoBuildings(bc);
                break;
            default:
                go = null;
                switch (type)
                {
                    case "farm":
                        // Spawning is asynchronous: SpawnBuildingCallback gets buildingItem back
                        // as its user data later. The return ends this method so the outer break
                        // is not reached.
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mFarmBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem );
                        return;
                    case "lumber_mill":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mLumberMillBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "mine":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mMineBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "house":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mHouseBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "barracks":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mBarracksBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "stables":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mStablesBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "range":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mRangeBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "workshop":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mWorkshopBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "forge":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mForgeBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "marketplace":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mMarketplaceBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "storehouse":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mStorehouseBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "hospital":
                        // The hospital is spawned synchronously and finished right away through
                        // the same callback.
                        go = PrefabManagerEx.Instance.Spawn(CMP.mHospitalBuilding, BuildingRoot);
                        SpawnBuildingCallback(go, buildingItem);
                        break;
                    case "university":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mUniversityBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "embassy":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mEmbassyBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "war_rally":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mWarRallyBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "fortress":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mFortressBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "military_tent":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mMilitaryTentBuildng, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                    case "wish_well":
                        PrefabManagerEx.Instance.SpawnAsync(CMP.mWishWellBuilding, BuildingRoot, SpawnBuildingCallback, buildingItem);
                        return;
                }
                break;
        }
    }

    /// <summary>
    /// Finishes a spawned building: it activates it, subscribes to its selection event, places it
    /// at the item's slot, binds the item, initialises it and starts tracking it. userData must be
    /// the BuildingItem passed to SpawnAsync, because the cast result is used without a check. A
    /// null go is ignored.
    /// </summary>
    public void SpawnBuildingCallback(GameObject go, object userData)
    {
        if ( go == null)
        {
            return;
        }

        CityManager.BuildingItem buildingItem = userData as CityManager.BuildingItem;

        go.SetActive(true);
        float urbanScale = MapRoot.transform.parent.GetComponent<CityMapPrefabs>().urbanScale;

        var bc = go.GetComponent<BuildingControllerNew>();
        // Each spawn is a new object, so this subscription is not stacked on an earlier one.
        bc.onBuildingSelected += OnBuildingSelected;
        bc.SetMapLocation(buildingItem.mSlotid);
        bc.mBuildingItem = buildingItem;
        bc.mBuildingID = buildingItem.mID;
        bc.InitBuilding();
        // The building is tracked before its stats refresh, so the one-time startup in
        // UpdateGoBuildings may run here, on the last building to finish spawning.
        UpdateGoBuildings(bc);
        CheckUpgrading(buildingItem.mBuildingJobID, bc);

        var type = buildingItem.mType;
        switch (type)
        {
            case "barracks":
            case "stables":
            case "range":
            case "sanctum":
            case "workshop":
            case "fortress":
                // Troop-producing buildings and the fortress may get a finish-training button
                // straight away. CheckCollection decides whether it is needed.
                CheckCollection(bc);
                break;
            case "forge":
                CheckForgeCollection(bc);
                break;
            default:
                break;
        }

        // The tutorial check runs last, after the building is fully bound and placed.
        NewTutorial.Instance.CheckTrigger(bc);
    }

    /// <summary>
    /// Refreshes the controller's stats. A null controller is ignored.
    /// </summary>
    private void CheckUpgrading(long jobID, BuildingController BC)
    {
        if (null != BC)
        {
            BC.RefreshStats();
        }
    }

    /// <summary>
    /// Plays the watchtower warning animation when WatchtowerUtilities has any entities.
    /// </summary>
    private void CheckWarning(BuildingController BC)
    {
        if (0 < WatchtowerUtilities.Entities.Count)
        {
            BC.ShowWatchTowerWarningAnim();
        }
    }

    /// <summary>
    /// Adds a finish-training collection button above a building whose item has mInBuilding set. A
    /// building that already has a CollectionUI child is skipped, which prevents duplicate buttons.
    /// </summary>
    private void CheckCollection(BuildingController BC)
    {
        if (null != BC && BC.mBuildingItem.mInBuilding )    //only in city
        {
            if (null == BC.GetComponentInChildren<CollectionUI>())
            {
                string titleid;
                // The fortress gets the "id_build" title and every other type gets "id_train".
                if (BC.mBuildingItem.mType == "fortress")
                    titleid = "id_build";
                else
                    titleid = "id_train";
                // The lambda captures BC, so pressing the button collects for the same building
                // id.
                CityCircleBtnPara para = new CityCircleBtnPara(AtlasType.Gui_2, "btn_finish_train", titleid, new EventDelegate(() => { BarracksManager.Instance.CollectBuilding(BC.mBuildingID); }), true);

                CollectionUIManager.Instance.OpenCollectionUI(BC.transform, para, CollectionUI.CollectionType.TrainSoldier);
            }
        }
    }

    /// <summary>
    /// Adds a finish-forging button to a forge whose item has mInBuilding set and that has no
    /// CollectionUI yet. SpawnBuildingCallback calls it only for "forge", so the title is always
    /// "id_build" there.
    /// </summary>
    private void CheckForgeCollection(BuildingController BC)
    {
        if (null != BC && BC.mBuildingItem.mInBuilding)    //only in city
        {
            if (null == BC.GetComponentInChildren<CollectionUI>())
            {
                string titleid;
                if (BC.mBuildingItem.mType == "forge")
                    titleid = "id_build";
                else
                    titleid = "id_train";
                CityCircleBtnPara para = new CityCircleBtnPara(AtlasType.Gui_2, "btn_finish_forging", titleid, new EventDelegate(() =>
                {
                    // Collects from the Hero bag. On success the forge popup shows the item id
                    // read from "item_id" in the reply. On failure nothing is shown.
                    EquipmentManager.Instance.CollectEquipment(BagType.Hero, (ret, orgData) =>
                    {
                        if (ret)
                        {
                            Hashtable result = orgData as Hashtable;
                            UIManager.inst.OpenPopup("Equipment/EquipmentForgeSuccessfullyPopup", new EquipmentForgeSuccessfullyPopup.Parameter()
                            {
                                bagType = BagType.Hero,
                                equipmenItemID = Utils.TryParseLong(result, "item_id")
                            });
                        }
                    });
                }), true);

                CollectionUIManager.Instance.OpenCollectionUI(BC.transform, para, CollectionUI.CollectionType.TrainSoldier);
            }
        }
    }

    /// <summary>
    /// The current construction preview, or null when there is none. CreateBuildingPreview and
    /// DeleteBuildingPreview keep at most one alive.
    /// </summary>
    private BuildingController bp;

    /// <summary>
    /// 创建建筑物预制件
    /// </summary>
    /// <param name="buildingType"></param>
    /// <param name="slotid"></param>
    public void CreateBuildingPreview(string buildingType,int slotid)
    {
        // Removes any earlier preview first, so only one preview exists.
        DeleteBuildingPreview();
        // Throws if buildingType is one GetRawBuilding does not know, because null has no
        // GetComponent.
        bp = GetRawBuilding(buildingType).GetComponent<BuildingController>();
        bp.name = "preview";
        bp.transform.localScale = Vector3.one;
	
        bp.SetMapLocation(slotid);
    }



    /// <summary>
    /// 删除预览对象
    /// </summary>
    public void DeleteBuildingPreview()
    {
        // Shows the plot under the preview again, then removes the preview.
        if (null != bp)
        {
            CityPlotController.SetVisible(bp.SlotID, true);
            // Unparenting first takes the preview out of BuildingRoot's children at once. Destroy
            // only takes effect at the end of the frame, so children scans before then would still
            // find it.
            bp.transform.parent = null;
            GameObject.Destroy(bp.gameObject);
            bp = null;
        }
    }

    /// <summary>
    /// 升级建筑物
    /// </summary>
    /// <param name="buildingItem"></param>
    /// <param name="hasjob"></param>
    public void OnUpgradeBuilding(CityManager.BuildingItem buildingItem,bool hasjob)
    {
        // Finds the first tracked controller whose id matches the item. It shows or hides the
        // upgrade animation according to hasjob, then refreshes it. Items with no tracked
        // controller are ignored.
        string type = buildingItem.mType;
        foreach (var gob in gobBuildings)
        {
            var bc = gob.GetComponent<BuildingController>();
            if (bc.IsID(buildingItem.mID))
            {
                if (hasjob)
                {
                    bc.ShowUpgradeAnim();
                }
                else
                {
                    bc.HideUpgradeAnim();
                }
                bc.OnChanged();
                bc.RefreshStats();

                break;
            }
        }
    }

    public BuildingController GetUniversity()
    {
        return GetBuildingByType("university");
    }
    public BuildingController GetFortress()
    {
        return GetBuildingByType("fortress");
    }
    public BuildingController GetForge()
    {
        return GetBuildingByType("forge");
    }
    public BuildingController GetDKForge()
    {
        // Reads the controller straight from the map prefab rather than from gobBuildings.
        return CMP.mDragonKnight.GetComponent<BuildingController>();
    }
    /// <summary>
    /// Looks up the unit's producing building type in the unit statistics config and returns the
    /// first tracked building of that type.
    /// </summary>
    public BuildingController GetTrainBuildingbyUnitID(string unitID)
    {
        Unit_StatisticsInfo data = ConfigManager.inst.DB_Unit_Statistics.GetData(unitID);
        return GetBuildingByType(data.FromBuildingType);
    }
    public string GetBuildingTypebyUnitID(string unitID)
    {
        Unit_StatisticsInfo data = ConfigManager.inst.DB_Unit_Statistics.GetData(unitID);
        return data.FromBuildingType;
    }
    /// <summary>
    /// Returns the tracked hospitals whose item has a building job id of 0, in list order. Entries
    /// without a controller or item are skipped.
    /// </summary>
    public List<BuildingController> GetHospitals()
    {
        List<BuildingController> lst = new List<BuildingController>();
        foreach (GameObject gob in gobBuildings)
        {
            var bc = gob.GetComponent<BuildingController>();
            if (bc == null || bc.mBuildingItem == null) continue;
            if (bc.mBuildingItem.mType == "hospital" && bc.mBuildingItem.mBuildingJobID == 0) //施工期间，不能用于花费个出入
                lst.Add(bc);
        }
        return lst;
    }

    /// <summary>
    /// Returns the first controller in gobBuildings order whose item type matches, or null. When
    /// several buildings share a type, which one comes back depends on the order they were tracked.
    /// </summary>
    public BuildingController GetBuildingByType(string type)
    {
        for (int i = 0; i < gobBuildings.Count; ++i)
        {
            GameObject gob = gobBuildings[i];
            BuildingController bc = gob.GetComponent<BuildingController>();

            if (bc.mBuildingItem == null)
            {
                continue;
            }

            if (bc.mBuildingItem.mType == type)
            {
                return bc;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects every tracked building of the type and sorts them by level, lowest first. List.Sort
    /// is not stable, so buildings with equal levels can come back in any order.
    /// </summary>
    public List<BuildingController> GetBuildingsByType(string type)
    {
        List<BuildingController> tempgobBuildingsList = new List<BuildingController>();
        foreach (GameObject gob in gobBuildings)
        {
            BuildingController bc = gob.GetComponent<BuildingController>();
            if (bc.mBuildingItem != null && bc.mBuildingItem.mType == type)
            {
                tempgobBuildingsList.Add(bc);
            }
        }
        tempgobBuildingsList.Sort((BuildingController bc1, BuildingController bc2) =>
            {
                if (bc1.mBuildingItem.mLevel < bc2.mBuildingItem.mLevel)
                    return -1;
                else if (bc1.mBuildingItem.mLevel > bc2.mBuildingItem.mLevel)
                    return 1;
                else
                    return 0;
            });
        return tempgobBuildingsList;
    }

    /// <summary>
    /// Finds the controller by the item's id through IsID, not by its type. A null item returns
    /// null.
    /// </summary>
    public BuildingController GetBuildControllerFromBuildingItem(CityManager.BuildingItem buildingItem)
    {
        if (buildingItem == null) return null;
        string type = buildingItem.mType;
        BuildingController bc = null;
        foreach (GameObject gob in gobBuildings)
        {
            BuildingController tempBc = gob.GetComponent<BuildingController>();
            if (null != tempBc && tempBc.IsID(buildingItem.mID))
            {
                bc = tempBc;
                break;
            }
        }
        return bc;
    }

    public BuildingController GetBuildControllerFromBuildingID(long buildingid)
    {
        BuildingController bc = null;
        foreach (GameObject gob in gobBuildings)
        {
            BuildingController tempBc = gob.GetComponent<BuildingController>();
            if (null != tempBc && tempBc.IsID(buildingid))
            {
                bc = tempBc;
                break;
            }
        }
        return bc;
    }

    /// <summary>
    /// Returns the resource building with the smallest GetFullLeftTime. Example: times 30, 12 and
    /// 45 return the one with 12. The strict less-than keeps the first of equal times. It returns
    /// null when there is no resource building.
    /// </summary>
    public BuildingControllerResource GetAlmostFullResourceBuilding()
    {
        BuildingControllerResource bc = null;
        float time = float.MaxValue;
        foreach (GameObject gob in gobBuildings)
        {
            BuildingControllerResource tempBc = gob.GetComponent<BuildingControllerResource>();
            if (null != tempBc)
            {
                float fulltime = tempBc.GetFullLeftTime();
                if (fulltime < time)
                {
                    bc = tempBc;
                    time = fulltime;
                }
            }
        }
        return bc;
    }

    /// <summary>
    /// Needs both the type and the exact level to match the config row, so a building at any other
    /// level does not match.
    /// </summary>
    public BuildingController GetBuildControllerFromBuildingInfo(BuildingInfo bi)
    {
        if (bi == null) return null;
        BuildingController bc = null;
        foreach (GameObject gob in gobBuildings)
        {
            BuildingController b = gob.GetComponent<BuildingController>();
            if (null != b && b.mBuildingItem != null && b.mBuildingItem.mType == bi.Type && b.mBuildingItem.mLevel == bi.Building_Lvl)
            {
                bc = b;
                break;
            }
        }
        return bc;
    }

    /// <summary>
    /// 升级完成
    /// </summary>
    /// <param name="type"></param>
    /// <param name="buildingId"></param>
    public void OnUpgradeFinished(string type, long buildingId)
    {
        // Tells the first controller with a matching id that its upgrade finished successfully.
        // The type argument is not used for matching.
        foreach (var gob in gobBuildings)
        {
            var bc = gob.GetComponent<BuildingController>();
            if (bc.IsID(buildingId))
            {
                bc.UpgradeFinished(true);
                break;
            }
        }
    }

    /// <summary>
    /// 升级被取消
    /// </summary>
    /// <param name="type"></param>
    /// <param name="buildingId"></param>
    public void OnUpgradeCancelled(string type, long buildingId)
    {

        // Calls UpgradeFinished(false) on the matching controller, which is the same path a
        // finished upgrade takes but with the failure flag.
        foreach (var gob in gobBuildings)
        {
            var bc = gob.GetComponent<BuildingController>();
            if (bc.IsID(buildingId))
            {
                bc.UpgradeFinished(false);
                break;
            }
        }
    }

    /// <summary>
    /// 删除城堡建筑
    /// </summary>
    /// <param name="buildingId"></param>
    /// <param name="slotid"></param>
    public void OnDestroyBuilding(long buildingId, long slotid)
    {
        // Clears the selection first, so no touch circle or selection stays pointing at the
        // removed building.
        BuildingController.UnselectBuilding();
        foreach (var gob in gobBuildings)
        {
            // Every tracked object must carry a BuildingControllerNew, or this lookup throws
            // before a match is found.
            var bc = gob.GetComponent<BuildingControllerNew>();
            if (bc.mBuildingID == buildingId)
            {
                CityPlotController.SetVisible(slotid, true);
                var cui = gob.GetComponentInChildren<CollectionUI>();
                // If the building carried the idle hint, the hint manager's flag is cleared so it
                // can place a hint somewhere else.
                if (null != cui && cui.CT == CollectionUI.CollectionType.IdleHint)
                {
                    BuildingHintManager.Instance.Hashint = false;
                }

                bc.Dispose();
                GameObject.DestroyObject(gob);
                // Removing inside foreach is allowed only because break follows at once. Going on
                // with the loop would throw, since the list changed.
                gobBuildings.Remove(gob);
                break;
            }
        }
    }

    /// <summary>
    /// 部队训练
    /// </summary>
    /// <param name="troopClass"></param>
    /// <param name="trainingCount"></param>
    public void OnTroopsTrained(string troopClass, int trainingCount)
    {
        // Shows a fixed toast for 3 seconds. The troop class and count are not used.
        UIManager.inst.toast.Show( "Troops have finished training.",null,3f);
    }

	/// <summary>
	/// 建筑物选中处理
	/// </summary>
    public void OnBuildingSelected()
    {
        // The action buttons open before the click sound plays.
        OnShowActionButtons();
        PlaySound();
    }

    private void PlaySound()
    {
        // With nothing selected no sound plays. A type with no case here is also silent.
        if (BuildingController.mSelectedBuildingItem == null) return;
        string type = BuildingController.mSelectedBuildingItem.mType;
        switch (type)
        {
            case "stronghold":
                AudioManager.Instance.PlaySound("sfx_city_click_stronghold", false);
                break;
            case "university":
                AudioManager.Instance.PlaySound("sfx_city_click_university", false);
                break;
            case "barracks":
                AudioManager.Instance.PlaySound("sfx_city_click_barracks", false);
                break;
            case "fortress":
                AudioManager.Instance.PlaySound("sfx_city_click_trap_factory", false);
                break;
            case "stables":
                AudioManager.Instance.PlaySound("sfx_city_click_stables", false);
                break;
            case "range":
                AudioManager.Instance.PlaySound("sfx_city_click_range", false);
                break;
            case "sanctum":
                AudioManager.Instance.PlaySound("sfx_city_click_sanctum", false);
                break;
            case "workshop":
                AudioManager.Instance.PlaySound("sfx_city_click_workshop", false);
                break;
            case "war_rally":
                AudioManager.Instance.PlaySound("sfx_city_click_hall_of_war", false);
                break;
            case "hospital":
                AudioManager.Instance.PlaySound("sfx_city_click_hospital", false);
                break;
            case "embassy":
                AudioManager.Instance.PlaySound("sfx_city_click_embassy", false);
                break;
            case "walls":
                AudioManager.Instance.PlaySound("sfx_city_click_wall", false);
                break;
            case "watchtower":
                AudioManager.Instance.PlaySound("sfx_city_click_watchtower", false);
                break;
            case "marketplace":
                AudioManager.Instance.PlaySound("sfx_city_click_merchant_guild", false);
                break;
            case "PARADEGROUND":
                AudioManager.Instance.PlaySound("sfx_city_click_parade_ground", false);
                break;
            case "storehouse":
                AudioManager.Instance.PlaySound("sfx_city_click_storehouse", false);
                break;
            case "forge":
                AudioManager.Instance.PlaySound("sfx_city_click_forge", false);
                break;
            case "farm":
                AudioManager.Instance.PlaySound("sfx_rural_click_farm", false);
                break;
            case "military_tent":
                AudioManager.Instance.PlaySound("sfx_rural_click_military_tent", false);
                break;
            case "lumber_mill":
                AudioManager.Instance.PlaySound("sfx_rural_click_sawmill", false);
                break;
            case "mine":
                AudioManager.Instance.PlaySound("sfx_rural_click_mine", false);
                break;
            case "house":
                AudioManager.Instance.PlaySound("sfx_rural_click_house", false);
                break;
            case "dragon_lair":
                AudioManager.Instance.PlaySound("sfx_city_hero_altar", false);
                break;
            case "wish_well":
                // The wishing well stops the current sound and then plays its clip, unlike the
                // other types, which just play.
                AudioManager.Instance.StopAndPlaySound("sfx_city_click_wishing_well");
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// 显示建筑物操作按钮
	/// </summary>
    public void OnShowActionButtons()
    {
        // Needs both the selected item and the selected building object. If either is missing the
        // touch circle does not open.
        if (BuildingController.mSelectedBuildingItem == null) 
        {
            return;
        }

        if (null == BuildingController.mSelectedBuilding)
        {
            return;
        }

        OpenTouchCircle();

        var cc = UI.UIManager.inst.cityCamera;
        // Pushes camera arguments that keep the current zoom smoothing but use the map's
        // focusBuildingTime for dragging while the circle is open.
        CityCamera.CameraArgs args = new CityCamera.CameraArgs();
        args.zoomFactor = cc.zoomSmoothFactor;
        args.dragFactor = mCMP.focusBuildingTime;
        cc.PushArg(args);

    }

    private Twinkler twinklerInst;
    public Twinkler TwinklerInst { get { return twinklerInst; }set { twinklerInst = value; } }
    /// <summary>
    /// Rebuilds the touch circle for the selected building. It closes any open circle, lets the
    /// controller add its buttons to the shared TypeList, highlights the button named by the
    /// building's hint, and opens the circle at the building. It then replaces the blinking
    /// highlight.
    /// </summary>
    public void OpenTouchCircle()
    {
        // Relies on BuildingController.mSelectedBuildingController being set, or the
        // AddActionButton calls throw.
        BuildingController bc = BuildingController.mSelectedBuildingController;
        UIManager.inst.CloseCityTouchCircle();
        
        List<CityCircleBtnPara> paraList = CityTouchCircle.Instance.TypeList;
        bc.AddActionButton(ref paraList);
        bc.AddAdditionActionButton(ref paraList);

        HintPrefab hp = bc.GetComponentInChildren<HintPrefab>();
        if (null != hp && hp.Para != null)
        {
            string title = hp.Para.ToString();
            bool hasit = false;
            if (title != null)
            {
                // The hint text matches a button through either its title id or its button id.
                // Only the first match gets needEffect.
                for (int i = 0; i < paraList.Count; i++)
                {
                    if (title == paraList[i].titleid || title == paraList[i].buttonId)
                    {
                        paraList[i].needEffect = true;
                        hasit = true;
                        break;
                    }
                }
                // Once a hinted button is found, every red dot is turned off, so the hint effect
                // is the only marker shown.
                if (hasit)
                {
                    for (int j = 0; j < paraList.Count; j++)
                    {
                        if(paraList[j].showRedPoint){
                            paraList[j].showRedPoint = false;
                        }
                    }
                }
            }
        }

        UIManager.inst.OpenCityTouchCircle(BuildingController.mSelectedBuilding.transform);

        // Only one Twinkler is tracked. The old one is destroyed even if it sits on another
        // building, so only the newly selected building blinks.
        if (null != twinklerInst)
        {
            GameObject.Destroy(twinklerInst);
            twinklerInst = null;
        }
        twinklerInst = BuildingController.mSelectedBuilding.AddComponent<Twinkler>();

        twinklerInst.Twinkle(Twinkler.Mode.LOOP);
    }

    /// <summary>
    /// 显示城墙防守信息
    /// </summary>
    public void OnWallDefensePressed()
    {
        // Requests the city defense info first and opens the wall defense dialog only if the
        // request succeeds.
        MessageHub.inst.GetPortByAction("City:getCityDefenseInfo").SendRequest(null, (bool ret, object data) =>
            {
                if (ret)
                {
                    UIManager.inst.OpenDlg("Wall/WallDefense", null, true, true, true);
                }
            }, true);
    }

    public void OnSignPressed()
    {
        UIManager.inst.OpenPopup("Sign/SignPopup", null);
    }

    public void OnWishPressed()
    {
        UIManager.inst.OpenPopup("WishWell/WishWellPopup", null);
    }

    public void OnDecoration()
    {
        UIManager.inst.OpenDlg("CastleDecorationDlg", null, true, true, true);
    }

    /// <summary>
    /// 每日活动
    /// </summary>
    public void OnDailyActivyPressed()
    {
        UIManager.inst.OpenPopup("DailyActivy/DailyActiviesPopup", null);
    }

    public void SetPlayerName()
    {
        // Scrolling stays locked until the name dialog calls its Show callback, which unlocks it.
        GameDataManager.inst.LockScrolling();

        var dlgPrefab = AssetManager.Instance.HandyLoad("Prefab/City/NameEntryDlg",null) as GameObject;
        // The dialog is parented under the object found at "/UIManager/UI Root" by scene path.
        var dlg = NGUITools.AddChild(GameObject.Find("/UIManager/UI Root"), dlgPrefab).GetComponent<NameEntryDlg>();
        dlg.Show(() => { GameDataManager.inst.UnlockScrolling(); });
    }

    public void OnCityMapClicked()
    {
        // Clicks are ignored while camera input is locked or the game engine is not available, so
        // no selection is cleared.
        if (UIManager.inst.cityCamera.IsInputLocked())
        {
            return;
        }

        if (!GameEngine.IsAvailable)
        {
            return;
        }

        BuildingController.UnselectBuilding();
        Ray ray = UIManager.inst.cityCamera.GetComponent<Camera>().ScreenPointToRay(UICamera.currentTouch.pos);
        RaycastHit hit;
        // Only the tile layer is tested, through the mask 1 << TileLayer. The hit point places the
        // click effect.
        Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << GameEngine.Instance.TileLayer);
        Vector3 p = hit.point;
        // Moves the effect 10 units lower in z than the hit point before mounting it.
        p.z -= 10f;
        clickEffectMountPoint.transform.position = p;
        VfxManager.Instance.CreateAndPlay("Prefab/VFX/fx_shubiaodianji", clickEffectMountPoint.transform);
        
    }

    /// <summary>
    /// In pit mode it switches to the pit and centres the map on the player's city. Otherwise it
    /// unselects, shows the loading part of the HUD, clears city troop animations, turns off the
    /// city camera, and switches the game mode to PVP.
    /// </summary>
    public void OnLoadWorldMap()
    {
        if (PlayerData.inst.IsInPit)
        {
            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PitMode;
            PVPSystem.Instance.Map.GotoLocation(PlayerData.inst.playerCityData.cityLocation, false);
        }
        else
        {
            BuildingController.UnselectBuilding();

            if (mPublicHUD)
            {
                mPublicHUD.SwitchToPart(GAME_LOCATION.LOADING);
            }

            if (cityTroopAnimManager != null)
            {
                cityTroopAnimManager.ClearTroops();

            }

            if (UI.UIManager.inst != null && UI.UIManager.inst.cityCamera != null)
            {
                UI.UIManager.inst.cityCamera.gameObject.SetActive( false );
            }

            GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.PVPMode;
            
        }
    }

    private void Start()
    {
        // Seeds the saved zoom with the camera's start distance.
        cp.zoom = UIManager.inst.cityCamera.zoomStartDis;
    }

    private bool initialized;
    /// <summary>
    /// UpdateGoBuildings sets this to true once, when every building is tracked, and Dispose sets
    /// it to false. Init and Show use it to refresh or re-show instead of building the city again.
    /// </summary>
    public bool Initialized
    {
        protected set
        {
            initialized = value;
        }

        get
        {
            return initialized;
        }
    }

    private bool preloadFinished;
    /// <summary>
    /// PreloadCity or Show sets this when every preload part has finished, and Dispose clears it.
    /// </summary>
    public bool IsPreloadFinished { get { return preloadFinished; } }

    public const string EffectPath = "Prefab/VFX/";
    public GameObject idleEffectGOB;
    public const string idleEffect = "fx_jianzhukongxian";
    public GameObject idleEffectGOB2;
    public const string idleEffect2 = "fx_jianzhukongxian2";
    private GameObject clickEffectMountPoint;
    public const string clickEffect = "fx_shubiaodianji";
    public GameObject foodCollectionGOB;
    public const string foodCollectionAnim = "fx_foodcollection";
    public GameObject woodCollectionGOB;
    public const string woodCollectionAnim = "fx_woodcollection";
    public GameObject oreCollectionGOB;
    public const string oreCollectionAnim = "fx_orecollection";
    public GameObject silverCollectionGOB;
    public const string silverCollectionAnim = "fx_coincollection_02";

    public const string animPath = "Prefab/City/CityAnimation";
    public const string effectPath = "Prefab/City/CityEffect";
    private const string citymapPath = "Prefab/City/CityMap";

    private const string citymapPath1 = "Prefab/City/CityMap1";
    private const string citymapPath2 = "Prefab/City/CityMap2";

    /// <summary>
    /// Appends the tutorial's city map type when it is above 0. Example: type 2 gives
    /// "Prefab/City/CityMap2", and 0 gives "Prefab/City/CityMap".
    /// </summary>
    public static string CurrentCityMapPath 
    { 
        get {
            string result = citymapPath;
            if (TutorialManager.Instance.CityMapType > 0)
                 result += TutorialManager.Instance.CityMapType;
            return result;
        } 
    }
     
    public const string bgPath = "Prefab/City/CityBG";
    public const string animName = "CityAnimation(Clone)";
    public const string effectName = "CityMap/CityEffect(Clone)";
    public const string citymapName = "CityMap";
    public const string bgName = "CityBG(Clone)";
    public GameObject citybggo = null;
    private GameObject cityanimgo = null;
    private GameObject cityeffectgo = null;

    /// <summary>
    /// Starts three loads: the public HUD, the city background and the map prefab. Each finish
    /// handler sets its own flag and then checks the other two. The caller's callback therefore
    /// runs once, from whichever part finishes last. A part that fails to load never sets its flag,
    /// and the callback never runs.
    /// </summary>
    public IEnumerator PreloadCity(Action callback)
    {
        bool bgloadfinish = false;
        bool maploadfinish = false;
        bool publicHudfinish = false;

        UIManager.inst.InitPublicHud((PublicHUD obj) =>
        {
            // Stores the HUD that the UI manager creates and switches it to the city part before
            // marking that load as done.
            mPublicHUD = obj;
            mPublicHUD.SwitchToPart(GAME_LOCATION.CITY);
            publicHudfinish = true;

            if (maploadfinish && bgloadfinish)
            {
                preloadFinished = true;
                callback();
            }
        });
        yield return new WaitForSeconds(0.01f);
        // An existing background from an earlier soft Dispose is reactivated instead of loaded
        // again.
        if (null == citybggo)
        {
             AssetManager.Instance.LoadAsync(bgPath, (UnityEngine.Object bg, bool ret) =>
            {
                if (ret)
                {
                    citybggo = UnityEngine.Object.Instantiate(bg) as GameObject;
                    citybggo.transform.localPosition = Vector3.zero;
                    citybggo.transform.localScale = Vector3.one;
                    // The city camera is turned on as soon as the background exists.
                    UIManager.inst.cityCamera.gameObject.SetActive(true);
                    // The loaded asset is released after instantiating, because the instance is
                    // all that is kept.
                    AssetManager.Instance.UnLoadAsset(bgPath);
                        
                    bgloadfinish = true;
                    if (maploadfinish && publicHudfinish)
                    {
                        preloadFinished = true;
                        callback();
                    }
                }
            });
            yield return new WaitForSeconds(0.01f);
        }
        else
        {
            bgloadfinish = true;
            citybggo.SetActive(true);

            if (maploadfinish && publicHudfinish)
            {
                preloadFinished = true;
                callback();
            }
        }

        // An existing map prefab is reactivated instead of loaded again. The load path comes from
        // CurrentCityMapPath at call time.
        if (null == mCMP)
        {
             AssetManager.Instance.LoadAsync(CurrentCityMapPath, (UnityEngine.Object obj, bool ret) =>
            {
                if (ret)
                {
                    mCMP = (UnityEngine.Object.Instantiate(obj) as GameObject).GetComponent<CityMapPrefabs>();
                    // The map object is renamed to "CityMap".
                    mCMP.name = citymapName;
                    AssetManager.Instance.UnLoadAsset(CurrentCityMapPath);
                    maploadfinish = true;
                    if (bgloadfinish && publicHudfinish)
                    {
                        preloadFinished = true;
                        callback();
                    }
                }
            });
        }
        else
        {
            mCMP.gameObject.SetActive(true);
            maploadfinish = true;

            if (bgloadfinish && publicHudfinish)
            {
                preloadFinished = true;
                callback();
            }
        }
    }

    /// <summary>
    /// Plays the city music every time. After the first full initialisation it only refreshes each
    /// building's stats and the parade ground troops; before that it builds the city through
    /// InitCity.
    /// </summary>
    public void Init()
    {

        AudioManager.Instance.PlayBGM("bgm_city2");
        if (Initialized)
        { // Refresh the status display
            foreach (var gob in gobBuildings)
            {
                BuildingController b = gob.GetComponent<BuildingController>();
                b.RefreshStats();
            }

            paradeGroundManager.FreshCityTroops();
            return;
        }

        InitCity();
    }

    /// <summary>
    /// citybggo must be loaded, or the GetComponent call throws. A background without a CityBG
    /// component is still allowed.
    /// </summary>
    public void InitCamera()
    {
        var cbb = citybggo.GetComponent<CityBG>();
        if (null != cbb)
        {
            cbb.Init();
        }
        UI.UIManager.inst.cityCamera.gameObject.SetActive( true );
    }

    /// <summary>
    /// Sets up a freshly loaded city. The map is initialised first, the camera next, and the
    /// CityManager listeners are added before BuildCityFromDB so that buildings it reports reach
    /// OnCreateBuilding. After that come troop managers, map blocks, click handlers, the fixed
    /// buildings, environment assets, HUD buttons, effects, global listeners and tutorials.
    /// </summary>
    private void InitCity()
    {
        mCMP.Init();
  
        InitCamera();
        AddEventListener();
        CityManager.inst.BuildCityFromDB();

        cityTroopAnimManager = mCMP.GetComponent<CityTroopsAnimManager>();
        paradeGroundManager = mCMP.transform.FindChild("ParadeGround").gameObject.GetComponent<ParadeGroundManager>();
        paradeGroundManager.FreshCityTroops();			
        // Troops that reach the parade ground are handed on to the parade ground manager, keyed by
        // troop type and count.
        cityTroopAnimManager.onTroopArraived += (TroopType troopType, long count) => {paradeGroundManager.AddMoreTroops(troopType,count);};

        // Rural blocks are found even on inactive children because of the true argument. Super
        // plots below are found only on active ones.
        RuralBlock[] ruralblocks = mCMP.GetComponentsInChildren<RuralBlock>(true);
        foreach (RuralBlock rb in ruralblocks)
        {
            rb.Init();
        }

        SuperPlotController[] superplotcontrollers = mCMP.GetComponentsInChildren<SuperPlotController>();
        foreach (SuperPlotController spc in superplotcontrollers)
        {
            spc.Init();
        }

        CMP.onCityMapClicked += OnCityMapClicked;
        // Clearing the static delegate first stops handlers from piling up when the city is
        // initialised again.
        CityPlotController.onPlotClicked = null;
        CityPlotController.onPlotClicked += OnPlotClicked;
        // The five fixed buildings live in the map prefab. Each gets the selection handler and
        // joins gobBuildings, and the Contains guard keeps it from being added twice on a re-run.
        BuildingController fixedBuilding = CMP.mStrongholdBuilding.GetComponent<BuildingController>();
        fixedBuilding.onBuildingSelected += OnBuildingSelected;
        if (!gobBuildings.Contains(CMP.mStrongholdBuilding))
            gobBuildings.Add(CMP.mStrongholdBuilding);
        fixedBuilding = CMP.mWallBuilding.GetComponent<BuildingController>();
        fixedBuilding.onBuildingSelected += OnBuildingSelected;
        if (!gobBuildings.Contains(CMP.mWallBuilding))
            gobBuildings.Add(CMP.mWallBuilding);

        fixedBuilding = CMP.mParadeGround.GetComponent<BuildingController>();
        fixedBuilding.onBuildingSelected += OnBuildingSelected;
        if (!gobBuildings.Contains(CMP.mParadeGround))
            gobBuildings.Add(CMP.mParadeGround);

        fixedBuilding = CMP.mWatchTowerBuilding.GetComponent<BuildingController>();
        fixedBuilding.onBuildingSelected += OnBuildingSelected;
        if (!gobBuildings.Contains(CMP.mWatchTowerBuilding))
            gobBuildings.Add(CMP.mWatchTowerBuilding);
        fixedBuilding = CMP.mDragonLairBuilding.GetComponent<BuildingController>();
        fixedBuilding.onBuildingSelected += OnBuildingSelected;
        if (!gobBuildings.Contains(CMP.mDragonLairBuilding))
            gobBuildings.Add(CMP.mDragonLairBuilding);


        // City animation and effect objects load only when the environment setting is on.
        if (!SettingManager.Instance.IsEnvironmentOff)
        {
            if (null == cityanimgo)
            {
                AssetManager.Instance.LoadAsync(animPath,
                    (UnityEngine.Object obj, bool ret) =>
                    {
                        cityanimgo = UnityEngine.Object.Instantiate(obj) as GameObject;
                        cityanimgo.transform.localPosition = Vector3.zero;
                        cityanimgo.SetActive(false);
                        // The animation object is activated only if the map is still active when
                        // the load finishes, because the city may have been hidden meanwhile.
                        if (CMP.gameObject.activeSelf)
                        {
                            cityanimgo.SetActive(true);
                            TutorialManagerEx.Instance.CheckFirstTutorial();
                        }
                        else
                        {
                            cityanimgo.SetActive(false);
                        }
                        AssetManager.Instance.UnLoadAsset(animPath);
                    });
            }
            else
            {
                cityanimgo.SetActive(true);
            }

            if (null == cityeffectgo)
            {
                AssetManager.Instance.LoadAsync(effectPath,
                    (UnityEngine.Object obj, bool ret) =>
                    {
                        // The effects object is parented under the map, so it is shown, hidden and
                        // destroyed together with the map.
                        cityeffectgo = Utils.DuplicateGOB(obj as GameObject, CMP.transform, true);
                        AssetManager.Instance.UnLoadAsset(effectPath);
                    });
            }
        }

        GameEngine.Instance.GameModeReady();

        if (mPublicHUD != null)
        {
            // Old HUD delegates are cleared before subscribing, so each button calls one handler
            // per press.
            mPublicHUD.ClearOldDelegates();
            mPublicHUD.onWorldMapBtnPressed += OnLoadWorldMap;
            mPublicHUD.onInfoBtnPressed += OnBuildingInfoPressed;
            mPublicHUD.onUpgradeBtnPressed += OnUpgradeBuildingPressed;
            mPublicHUD.onTrainBtnPressed += OnTrainTroopsPressed;
            mPublicHUD.onHospitalBtnPressed += OnHospitalBtnPressed;
            mPublicHUD.onRallyBtnPressed += OnRallyBtnPressed;
            mPublicHUD.onReinforceBtnPressed += OnReinforceBtnPressed;

            mPublicHUD.onBlacksmithBtnPressed += OnForgeBtnPressed;
            mPublicHUD.onGamblingBtnPressed += OnArmoryBtnPressed;
            mPublicHUD.onEnhanceBtnPressed += OnEnhanceBtnPressed;

            mPublicHUD.onResearchBtnPressed += OnResearchBtnPressed;
            mPublicHUD.onTradeBtnPressed += OnTradeBtnPressed;
            mPublicHUD.onGoodsTradeBtnPressed += OnGoodsTradeBtnPressed;
        }

        // OnCityMapClicked is hooked up only by this method, so the click effect mount point
        // exists before any click reaches it.
        clickEffectMountPoint = new GameObject("click");
        clickEffectMountPoint.transform.parent = MapRoot.transform;

        if (null == idleEffectGOB)
        {
            idleEffectGOB = AssetManager.Instance.HandyLoad(EffectPath+idleEffect) as GameObject;
        }
        if (null == idleEffectGOB2)
        {
            idleEffectGOB2 = AssetManager.Instance.HandyLoad(EffectPath + idleEffect2) as GameObject;
        }

        Vector3 vp = new Vector3(0f, SceneUIZOffset, 0f);

        // Each collection effect is instantiated once and kept. It is reparented under the current
        // MapRoot on every init, because the map may be a new instance.
        if (null == foodCollectionGOB)
        {
            foodCollectionGOB = UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad(EffectPath + foodCollectionAnim)) as GameObject;
        }
        foodCollectionGOB.transform.parent = MapRoot.transform;
        foodCollectionGOB.transform.position = vp;

        if (null == woodCollectionGOB)
        {
            woodCollectionGOB = UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad(EffectPath + woodCollectionAnim)) as GameObject;
        }
        woodCollectionGOB.transform.parent = MapRoot.transform;
        woodCollectionGOB.transform.position = vp;

        if (null == oreCollectionGOB)
        {
            oreCollectionGOB = UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad(EffectPath + oreCollectionAnim)) as GameObject;
        }
        oreCollectionGOB.transform.parent = MapRoot.transform;
        oreCollectionGOB.transform.position = vp;

        if (null == silverCollectionGOB)
        {
            silverCollectionGOB = UnityEngine.Object.Instantiate(AssetManager.Instance.HandyLoad(EffectPath + silverCollectionAnim)) as GameObject;
        }
        silverCollectionGOB.transform.parent = MapRoot.transform;
        silverCollectionGOB.transform.position = vp;

        CityManager.inst.CalculateUpKeep();

        //add listeners
        UIManager.inst.GetComponent<FingerUpDetector>().OnFingerUp += HandleOnFingerEvent;
        // Hero and dragon data changes can bring up level-up popups through OnInfoChanged.
        DB.DBManager.inst.DB_hero.onDataChanged += OnInfoChanged;
        DB.DBManager.inst.DB_Dragon.onDataChanged += OnInfoChanged;
        UIManager.inst.onPublicHudStateChange += OnPublicHudShow;
        // The five splash-hide handlers run in the order they are added: dragon level up, lord
        // level up, sign-in chain, review recommendation, then the seven-day activity.
        UIManager.inst.splashScreen.onSplashScreenHide += OpenDragonLevelUpPopUp;
        UIManager.inst.splashScreen.onSplashScreenHide += OpenLordLevelUpPopUp;
        UIManager.inst.splashScreen.onSplashScreenHide += OpenSignInPopUp;
        UIManager.inst.splashScreen.onSplashScreenHide += OpenRecommend;
        UIManager.inst.splashScreen.onSplashScreenHide += OpenActivitySevenDay;

        TutorialManagerEx.Instance.CheckFirstTutorial();
        TutorialManagerEx.Instance.CheckFirstCameraMove();

        CheckGiftPackageFreeDelivery();

        // Building hints start only when no tutorial is running.
        if (!TutorialManager.Instance.IsRunning)
            BuildingHintManager.Instance.Init();
    }

    /// <summary>
    /// Subscribes the five building lifecycle handlers. RemoveEventListener mirrors this list, and
    /// the two must be kept in step.
    /// </summary>
    private void AddEventListener()
    {
        CityManager.inst.onCreateBuilding += OnCreateBuilding;
        CityManager.inst.onUpgradeBuilding += OnUpgradeBuilding;
        CityManager.inst.onUpgradeFinished += OnUpgradeFinished;
        CityManager.inst.onUpgradeCancelled += OnUpgradeCancelled;
        CityManager.inst.onDestroyBuilding += OnDestroyBuilding;
    }

    private void RemoveEventListener()
    {
        CityManager.inst.onCreateBuilding -= OnCreateBuilding;
        CityManager.inst.onUpgradeBuilding -= OnUpgradeBuilding;
        CityManager.inst.onUpgradeFinished -= OnUpgradeFinished;
        CityManager.inst.onUpgradeCancelled -= OnUpgradeCancelled;
        CityManager.inst.onDestroyBuilding -= OnDestroyBuilding;
    }

    /// <summary>
    /// Tears the city down. A hard dispose destroys the map, background, animation and effect
    /// objects. A soft one only hides the map and the animation. Both modes reset the loading
    /// flags, unhook every listener and destroy the singleton's own GameObject.
    /// </summary>
    public void Dispose(bool hard = true)
    {
        RemoveEventListener();
        BuildingHintManager.Instance.Dispose();
        // Buildings are disposed before the map, because DisposeBuildings searches the map's
        // children and does nothing once mCMP is null.
        DisposeBuildings();

        if (null != mCMP)
        {
            mCMP.Dispose();

            // Blocks and plots are searched with true so inactive ones are disposed as well.
            RuralBlock[] ruralblocks = mCMP.GetComponentsInChildren<RuralBlock>(true);
            foreach (RuralBlock rb in ruralblocks)
            {
                rb.Dispose();
            }

            SuperPlotController[] superplotcontrollers = mCMP.GetComponentsInChildren<SuperPlotController>(true);
            foreach (SuperPlotController spc in superplotcontrollers)
            {
                spc.Dispose();
            }

            if (hard)
            {
                GameObject.Destroy(mCMP.gameObject);
                mCMP = null;
            }
            else
            {
                // In a soft dispose the map is only deactivated and mCMP keeps its reference.
                mCMP.gameObject.SetActive(false);
            }
        }

        if (hard)
        {
            if (null != citybggo)
            {
                GameObject.Destroy(citybggo);
                citybggo = null;
            }
            if (null != cityanimgo)
            {
                GameObject.Destroy(cityanimgo);
                cityanimgo = null;
            }
            if (null != cityeffectgo)
            {
                GameObject.Destroy(cityeffectgo);
                cityeffectgo = null;
            }
        }
        else
        {
            if (null != cityanimgo)
            {
                cityanimgo.SetActive(false);
            }
        }

        preloadFinished = false;
        // Clearing Initialized makes the next Init run InitCity in full.
        Initialized = false;
        BuildingMoveManager.Instance.Dispose();
        TimerBarManager.Instance.Terminate();
        LinkerHub.Instance.Dispose();
        DB.DBManager.inst.DB_hero.onDataChanged -= OnInfoChanged;
        DB.DBManager.inst.DB_Dragon.onDataChanged -= OnInfoChanged;
        // The UI may already be destroyed when the engine goes down.
        if (UIManager.inst != null)
        {
            UIManager.inst.GetComponent<FingerUpDetector>().OnFingerUp -= HandleOnFingerEvent;
            UIManager.inst.onPublicHudStateChange -= OnPublicHudShow;
            UIManager.inst.splashScreen.onSplashScreenHide -= OpenDragonLevelUpPopUp;
            UIManager.inst.splashScreen.onSplashScreenHide -= OpenLordLevelUpPopUp;
            UIManager.inst.splashScreen.onSplashScreenHide -= OpenSignInPopUp;
            UIManager.inst.splashScreen.onSplashScreenHide -= OpenRecommend;
            UIManager.inst.splashScreen.onSplashScreenHide -= OpenActivitySevenDay;
        }
        // The singleton's GameObject is destroyed in both modes, so the next inst access creates a
        // new instance.
        GameObject.Destroy(_singleton.gameObject);
        _singleton = null;
    }

    /// <summary>
    /// Initialises every BuildingControllerNew in the map, inactive ones included.
    /// </summary>
    private void InitBuildings()
    {
        BuildingControllerNew[] buildingControllers = mCMP.GetComponentsInChildren<BuildingControllerNew>(true);
        foreach (BuildingControllerNew building in buildingControllers)
        {
            building.InitBuilding();
        }
    }

    /// <summary>
    /// Initialises only buildings that cannot move, the fixed ones in the prefab. Movable ones are
    /// initialised as they spawn.
    /// </summary>
    private void InitConstBuildings()
    {
        BuildingControllerNew[] buildingControllers = mCMP.GetComponentsInChildren<BuildingControllerNew>(true);
        foreach (BuildingControllerNew building in buildingControllers)
        {
            if (false == building.CanMove)
            {
                building.InitBuilding();
            }
        }
    }

    /// <summary>
    /// Clears gobBuildings and disposes each controller. It destroys the movable buildings that
    /// were spawned and keeps the fixed ones that belong to the prefab. It then resets every plot
    /// and the static plot state. With no map loaded it does nothing.
    /// </summary>
    private void DisposeBuildings()
    {
        if (null != mCMP)
        {
            gobBuildings.Clear();
            BuildingControllerNew[] buildingControllers = mCMP.GetComponentsInChildren<BuildingControllerNew>(true);
            foreach (BuildingControllerNew building in buildingControllers)
            {
                building.Dispose();
                // Fixed buildings stay in the prefab, so a soft Dispose followed by InitCity can
                // reuse them.
                if (building.CanMove)
                    GameObject.Destroy(building.gameObject);
            }

            CityPlotController[] plots = mCMP.GetComponentsInChildren<CityPlotController>(true);
            foreach (CityPlotController plot in plots)
            {
                plot.Reset();
            }

            CityPlotController.Clear();

            // The touch circle is disposed only if its instance exists, so teardown does not
            // create one.
            if (CityTouchCircle.IsAvailable)
                CityTouchCircle.Instance.Dispose();
        }
    }

    /// <summary>
    /// If the account holds a gift entry with a "label" key, sends that label as a cdkey, together
    /// with the player's uid, to the reward endpoint.
    /// </summary>
    private void CheckGiftPackageFreeDelivery()
	{
        Dictionary<string, string> gift = AccountManager.Instance.Gift;

        if (null != gift && gift.ContainsKey("label"))
        {
            string cdkey = gift["label"];

            Hashtable postData = new Hashtable();
            postData.Add("uid", PlayerData.inst.uid);
            postData.Add("cdkey", cdkey);

            MessageHub.inst.GetPortByAction("player:getCdkeyReward").SendLoader(postData, CheckGiftDeliveryStatus, true, false);
		}
	}

    private void CheckGiftDeliveryStatus(bool ret, object data)
    {
        if (ret)
        {
        }
        else
        {
            Hashtable result = data as Hashtable;
            if (null != result)
            {
                string error = result["errmsg"] as string;
            }
        }
    }

    /// <summary>
    /// Tutorial Trigger， 教学跳转,active tutorial 
    /// </summary>
    public void CheckTutorial()
    {
        // No tutorial starts while an account move is under way or when tutorials are skipped.
        if (AccountMovePayload.Instance.IsMovingAccount)
            return;
        if (NewTutorial.skipTutorial)
        {
            return;
        }

        
        NewTutorialRecord record = NewTutorial.Instance.GetNewRecord();
        string curStep = "";
        // A Resolution of 0 picks the "beginner" step, and any other value picks "testb_beginner".
        curStep = TutorialManager.Instance.Resolution == 0 ? "beginner" : "testb_beginner";
        string rec = NewTutorial.Instance.GetRecordPoint(curStep);
        // The tutorial resumes from its saved record point unless that record reads "finished".
        if ("finished" != rec)
        {
            BeginTutorial(curStep, rec);
        }
    }

    /// <summary>
    /// InitTutorial must come before LoadTutorialData, which resumes from the saved record.
    /// </summary>
    private void BeginTutorial(string step, string record)
    {
        NewTutorial.Instance.InitTutorial(step);
        NewTutorial.Instance.LoadTutorialData(record);
    }

    public GameObject CityAnimGo
    {
        get { return cityanimgo;}
    }

    /// <summary>
    /// IDs of buildings queued for resource collection. HandleOnFingerEvent sends them in one
    /// request when a finger is lifted.
    /// </summary>
    List<long> collectionList = new List<long>();
    /// <summary>
    /// Stops a second collect request from being sent while one is still waiting for its reply.
    /// </summary>
    bool isCollecting = false;
    public List<long> CollectionList { get { return collectionList; } }

    private void OnInfoChanged(long id)
    {
        // Reacts only to changes in the player's own data, and only when no dialog is open, so the
        // popups do not stack over open dialogs.
        if (PlayerData.inst.uid == id && UIManager.inst.dialogStackCount == 0)
        {
            OpenDragonLevelUpPopUp();
            OpenLordLevelUpPopUp();
        }
    }

    private void OnPublicHudShow(bool show)
    {
        // Checks both level-up popups whenever the public HUD is shown.
        if (show)
        {
            OpenDragonLevelUpPopUp();
            OpenLordLevelUpPopUp();
        }
    }

    /// <summary>
    /// Compares the last notified lord level, default 1, with the hero's level, and queues a popup
    /// for the next level at priority 1. Example: last notified 3 and hero level 5 queue the popup
    /// for level 4. One call shows one step.
    /// </summary>
    public void OpenLordLevelUpPopUp()
    {
        int level = 1;
        DB.StatsData statsLastNotifyData = DB.DBManager.inst.DB_Stats.Get("last_notify_level");
        DB.HeroData heroData = DB.DBManager.inst.DB_hero.Get(PlayerData.inst.uid);

        if (statsLastNotifyData != null)
        {
            level = (int)statsLastNotifyData.count;
        }
        //lord level up notification
        if (heroData != null && level < heroData.level)
        {
            UIManager.inst.priorityPopupQueue.OpenPopup("LordLevelUp", new LordLevelUp.Parameter()
            {
                level = level + 1
            }, 1);
        }
    }

    /// <summary>
    /// Works like the lord version for the dragon, at priority 0. It returns early when the player
    /// has no dragon entry.
    /// </summary>
    public void OpenDragonLevelUpPopUp()
    {
        int level = 1;
        DB.StatsData statsLastDraNotifyData = DB.DBManager.inst.DB_Stats.Get("last_notify_dragon_level");
        if (!DB.DBManager.inst.DB_Dragon.Datas.ContainsKey(PlayerData.inst.uid))
            return;
        DB.DragonData dragonData = DB.DBManager.inst.DB_Dragon.Datas[PlayerData.inst.uid];

        if (statsLastDraNotifyData != null)
        {
            level = (int)statsLastDraNotifyData.count;
        }
        //Dragon level up notification
        if (level < dragonData.Level)
        {
            UIManager.inst.priorityPopupQueue.OpenPopup("Dragon/DragonLevelupPopup", new DragonLevelUpPopup.Parameter()
            {
                level = level + 1
            }, 0);
        }
    }

    public void OpenRecommend()
    {
        AccountManager.Instance.ShowRecommendReview();
    }

    public void OpenActivitySevenDay()
    {
        ActivitySevenDayPayload.Instance.AutoOpenActivitySevenDayDlg();
    }

    public void OpenPersonalVerify()
    {
    }

    /// <summary>
    /// sign in, notification , acitivty ..
    /// </summary>
    public void OpenSignInPopUp()
    {
        // The whole chain runs with AutoOpen set to true. The finally block resets it after any
        // return or exception.
        try
        {
            UIManager.inst.AutoOpen = true;
            // The buy trigger runs before every check, so it also runs during tutorials and
            // account moves.
            PaymentManager.Instance.TriggerBuy();

            //New player
            if (TutorialManager.Instance.IsRunning)
            {
                // During the new player tutorial nothing else opens.
                return;
            }

            //Account move
            if (AccountMovePayload.Instance.IsMovingAccount)
            {
                // An account move shows its own flow and stops the chain.
                AccountMovePayload.Instance.ShowAccountMove();
                return;
            }

            if (AccountManager.Instance.CheckDeepLink())
            {
                return;
            }

            if (AccountManager.Instance.NeedToShowCertifying())
            {
                AccountManager.Instance.ShowCertifying();
                return;
            }

            if (Utils.IsShowSevenDay())
            {
                UIManager.inst.OpenDlg("Activity/SevenDaysEventDlg", null, true, true, true);

                //save lastest show seven days timestep
                PlayerPrefsEx.SetIntByUid("seven_days_show_time", NetServerTime.inst.ServerTimestamp);
                // The show time is saved per uid before returning, so the seven-day check can
                // compare against it next time.
                PlayerPrefsEx.Save();
                return;
            }

            //if the calendar is existing and has not open the popup yet, open it
            if (AnniversaryEntrancePayload.Instance.IsAnniversaryCalendarExisting() && !AnniversaryEntrancePayload.Instance.HasEverOpenedAnniversaryOpenPopup())
            {
                // The anniversary calendar popup opens once. The stored flag marks it as opened.
                UIManager.inst.OpenPopup("SuperLogin/AnniversaryCalendarOpenPopup", null);

                PlayerPrefsEx.SetIntByUid("second_anniversary_open_time", 1);
                PlayerPrefsEx.Save();
                return;
            }

            //if super login is opened, open the popup 
            if( SuperLoginPayload.Instance.CanActivityShow( "super_log_in_anniversary_2" ) 
                && !SuperLoginPayload.Instance.HasClaimedRewardToday() )
            {
                // The anniversary sign popup opens only while that super login activity is showing
                // and today's reward is unclaimed.
                UIManager.inst.OpenPopup("SuperLogin/SecondAnniversarySignPopup", null);
                return;
            }

            //2nd anniversary calendar popup
            if (NetServerTime.inst.ServerTimestamp - ActivityManager.Intance.loc_secondAnniversaryCalendarTime > 86400
                && AnniversaryEntrancePayload.Instance.IsAnniversaryCalendarExisting()
                )
            {
                // This branch runs when the server timestamp is more than 86400 past the stored
                // calendar time. Saving the new time first keeps it from running again until that
                // gap passes once more.
                PlayerPrefsEx.SetIntByUid("second_anniversary_calendar", NetServerTime.inst.ServerTimestamp);
                PlayerPrefsEx.Save();

                UIManager.inst.OpenDlg("Anniversary/ActivityCalendarDlg", null, true, true, true);
                return;
            }

            if (!Utils.IsSignedIn())
            {
                // Players not signed in today get the sign popup at priority 2, and the side
                // tutorials and announcements also load in this branch.
                UIManager.inst.priorityPopupQueue.OpenPopup("Sign/SignPopup", null, 2);
                LoadDKtutorial();
                LoadMerlinTowerTutorial();
                LoadBuildingStatueTutorial();
                AnniversaryManager.Instance.OnGameReady();
                AnnouncementPopupController.Instance.ShowAnnouncementPopup();
                return;
            }

            if ( NetServerTime.inst.ServerTimestamp - ActivityManager.Intance.loc_knightShowTime > 86400 )
            {
                // The activity dialog appears once the server timestamp is more than 86400 past
                // its stored show time, and the new time is stored first.
                PlayerPrefsEx.SetIntByUid("activity_kngith_start_show_time", NetServerTime.inst.ServerTimestamp);
                PlayerPrefsEx.Save();

                UIManager.inst.OpenDlg("Activity/ActivityMainDlg", null, true, true, true);
                LoadDKtutorial();
                LoadDKtutorial();
                LoadMerlinTowerTutorial();
                LoadBuildingStatueTutorial();
                AnniversaryManager.Instance.OnGameReady();

                AnnouncementPopupController.Instance.ShowAnnouncementPopup();

                return;
            }

            if (NetServerTime.inst.ServerTimestamp - ActivityManager.Intance.loc_monthlySpecialTime > 86400)
            {
                // The monthly special store appears under the same kind of gap check, with its own
                // stored time.
                PlayerPrefsEx.SetIntByUid("monthly_special_show_time", NetServerTime.inst.ServerTimestamp );
                PlayerPrefsEx.Save();
                Utils.ShowMonthlySpecialStore();
                return;
            }

            //开启推荐礼包自动弹出机制
            if (PlayerData.inst.playerCityData.level >= 6)
            {
                // Recommended package popups and the side tutorials start only for a city of level
                // 6 or above. Announcements still follow for every level.
                LoadDKtutorial();
                LoadMerlinTowerTutorial();
                LoadBuildingStatueTutorial();
                Utils.ShowRecommendIAPPackagePopupByPolicy();
            }

            AnniversaryManager.Instance.OnGameReady();
            AnnouncementPopupController.Instance.ShowAnnouncementPopup();
        }
        finally {
            UIManager.inst.AutoOpen = false;
        }
    }

    /// <summary>
    ///dk activity tutorial
    /// </summary>
    public void LoadDKtutorial()
    {
        // Skipped while the new player tutorial runs.
        if (TutorialManager.Instance.IsRunning)
        {   //new player
            return;
        }

        string curStep = "Tutorial_activity_center";
        string rec = NewTutorial.Instance.GetRecordPoint(curStep);
        // Starts the activity center tutorial only if it has not finished and the stronghold is at
        // level 15 or above.
        if( "finished"!= rec && CityManager.inst.mStronghold.mLevel >=15)
        {
            NewTutorial.Instance.InitTutorial(curStep);
            NewTutorial.Instance.LoadTutorialData(rec);
        }
    }

    public void LoadMerlinTowerTutorial()
    {
        if (TutorialManager.Instance.IsRunning)
        {
            return;
        }

        string curStep = "Tutorial_merlin_tower";
        string rec = NewTutorial.Instance.GetRecordPoint(curStep);
        // Starts the tower tutorial once the stronghold reaches the level that MerlinTowerPayload
        // opens at, unless it has already finished.
        if ("finished" != rec && CityManager.inst.mStronghold.mLevel >= MerlinTowerPayload.Instance.OpenLevel)
        {
            NewTutorial.Instance.InitTutorial(curStep);
            NewTutorial.Instance.LoadTutorialData(rec);
        }
    }

    public void LoadBuildingStatueTutorial()
    {
        if (TutorialManager.Instance.IsRunning)
        {
            return;
        }

        string curStep = "Tutorial_building_statue";
        string rec = NewTutorial.Instance.GetRecordPoint(curStep);
        if ("finished" != rec )
        {
            int unlockLevel = BuildingStatueManager.Instance.GetStatueUnlockLevel();
            // A non-positive unlock level never starts the statue tutorial, whatever the
            // stronghold level.
            if ( CityManager.inst.mStronghold.mLevel >= unlockLevel && unlockLevel > 0)
            {
                NewTutorial.Instance.InitTutorial(curStep);
                NewTutorial.Instance.LoadTutorialData(rec);
            }
        }
    }

    public void LoadCollectDragonTutorial()
    {
        if (TutorialManager.Instance.IsRunning)
        {
            return;
        }

        string curStep = "Tutorial_collect_dragon";
        string rec = NewTutorial.Instance.GetRecordPoint(curStep);
        if( "finished"!= rec )
        {
            int unlockLevel = 3;
            // Starts only for a player who has no dragon data and a stronghold at level 3 or
            // above.
            if (PlayerData.inst.dragonData == null && CityManager.inst.mStronghold.mLevel >= unlockLevel && unlockLevel > 0)
            {
                NewTutorial.Instance.InitTutorial(curStep);
                NewTutorial.Instance.LoadTutorialData(rec);
            }
        }
    }

    /// <summary>
    /// Alliance Hospital
    /// </summary>
    public void OnAllianceHospitalBtnPressed()
    {
        DB.AllianceHospitalData hospitalData = DB.DBManager.inst.DB_AllianceHospital.GetMyHospitalData();

        // Without hospital data for the player's alliance, nothing opens.
        if (hospitalData != null)
        {
            UIManager.inst.OpenDlg("Alliance/AllianceHospitalHealDlg", null, true, true, true);
        }
    }

    /// <summary>
    /// Kingdom Hospital
    /// </summary>
    public void OnKingdomHospitalBtnPressed()
    {
        UIManager.inst.OpenDlg("KingdomHospitalDlg", null, true, true, true);
    }
    
    /// <summary>
    /// Collection Handlers
    /// </summary>
    /// <param name="eventData"></param>

    private void HandleOnFingerEvent(FingerEvent eventData)
    {
        // Runs only when no dialog is open. It unlocks camera input, then sends the queued
        // collection ids, if any, unless a request is already waiting for its reply.
        if (UIManager.inst.dialogStackCount == 0)
        {
            UIManager.inst.cityCamera.LockInput = false;
            if(collectionList.Count > 0 && !isCollecting)
            {
                isCollecting = true;
                // A snapshot of the ids is sent, so that the reply removes exactly those ids.
                long[] ids = collectionList.ToArray();
                Hashtable hashtable = new Hashtable();
                hashtable["building_ids"] = ids;
                AccountManager.Instance.ShowVerification();
                MessageHub.inst.GetPortByAction("City:collectResource").SendRequest(hashtable, (bool ret, object obj) =>
                {
                    // Only the IDs sent leave the list when the reply comes; IDs added while
                    // waiting go out on the next lift.
                    isCollecting = false;
                    collectionList.RemoveAll(id => Array.IndexOf(ids, id) >= 0);
                    // A null reply only clears the ids. No reward animation plays.
                    if(obj==null){
                        return;
                    }
                    RewardsCollectionAnimator.Instance.Clear();
                    Hashtable info = obj as Hashtable;
                    // Each reply key except "ret" is read as an item id and its value as a count.
                    // Example: key "5" with value "250" adds one reward entry with count 250. Keys
                    // or values that do not parse as numbers are skipped.
                    foreach (DictionaryEntry kv in info)
                    {
                        if (kv.Key.ToString() == "ret")
                        {
                            continue;
                        }
                        long id = 0;
                        int val = 0;
                        if (long.TryParse(kv.Key.ToString(), out id) && int.TryParse(kv.Value.ToString(), out val))
                        {
                            ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(id);
                            ItemRewardInfo.Data resData = new ItemRewardInfo.Data();
                            resData.icon = itemInfo.ImagePath;
                            resData.count = val;
                            RewardsCollectionAnimator.Instance.items.Add(resData);
                        }
                    }
                    // The animation starts only after every reward entry has been added.
                    RewardsCollectionAnimator.Instance.CollectItems();
                }, false);
            }
        }
    }


    private void OnHeroInfoChanged(long id)
    {
        // Handles the player's own data only, with no dialog open, and checks just the lord
        // level-up popup.
        if (PlayerData.inst.uid == id && UIManager.inst.dialogStackCount == 0)
        {
            OpenLordLevelUpPopUp();
        }
    }


    /// <summary>
    /// Coroutine that shows the city. If the city is already initialised it reactivates the map,
    /// background, animation and camera and calls back at once. Otherwise it loads any missing
    /// background or map and calls back when both exist. If preload already finished, it only calls
    /// back.
    /// </summary>
    public IEnumerator Show(Action callback)
    {
        // Switching the HUD to the city part assumes mPublicHUD was set by PreloadCity.
        mPublicHUD.SwitchToPart(GAME_LOCATION.CITY);
		
        gameObject.SetActive(true);
        if (Initialized)
        {
            CMP.gameObject.SetActive(true);
            citybggo.SetActive(true);

            if (null != cityanimgo)
            {
                cityanimgo.SetActive(true);
            }
            UIManager.inst.cityCamera.gameObject.SetActive(true);

            callback();

            yield break;
        }
        if(!preloadFinished)
        {
            bool bgloadfinish = false;
            bool maploadfinish = false;
            if (null == citybggo)
            {
                 AssetManager.Instance.LoadAsync(bgPath, (UnityEngine.Object bg, bool ret) =>
                    {
                        if (ret)
                        {
                            citybggo = UnityEngine.Object.Instantiate(bg) as GameObject;
                            citybggo.transform.localPosition = Vector3.zero;
                            citybggo.transform.localScale = Vector3.one;
                            UIManager.inst.cityCamera.gameObject.SetActive(true);
                            AssetManager.Instance.UnLoadAsset(bgPath);
                            bgloadfinish = true;
                            if (maploadfinish)
                            {
                                preloadFinished = true;
                                callback();
                            }
                        }
                    });
                // Yields each frame until citybggo is assigned, which only the success branch of
                // the load does. The map load therefore starts only after the background exists.
                while (null == citybggo)
                {
                    yield return null;
                }
            }
            else
            {
                bgloadfinish = true;
                citybggo.SetActive(true);
                // maploadfinish is still false at this point, so the callback comes from the map
                // step instead.
                if (maploadfinish)
                {
                    preloadFinished = true;
                    callback();
                }
            }
            if (null == mCMP)
            {
                 AssetManager.Instance.LoadAsync(CurrentCityMapPath, (UnityEngine.Object obj, bool ret) =>
                    {
                        if (ret)
                        {
                            mCMP = (UnityEngine.Object.Instantiate(obj) as GameObject).GetComponent<CityMapPrefabs>();
                            mCMP.name = citymapName;
                            AssetManager.Instance.UnLoadAsset(CurrentCityMapPath);
                            maploadfinish = true;
                            // The background is done by this point, so the callback runs once,
                            // here.
                            if (bgloadfinish)
                            {
                                preloadFinished = true;
                                callback();
                            }
                        }
                    });
                while (null == mCMP)
                {
                    yield return null;
                }
            }
            else
            {
                mCMP.gameObject.SetActive(true);
                maploadfinish = true;
                if (bgloadfinish)
                {
                    preloadFinished = true;
                    callback();
                }
            }
        }
        else
            callback();
    }

    public void Hide()
    {
        // Only an initialised city is hidden. It turns off this object, the map, the background,
        // the animation and the camera, and clears the selection.
        if (Initialized)
        {
            this.gameObject.SetActive(false);

            CMP.gameObject.SetActive(false);
            citybggo.SetActive(false);

            if (null != cityanimgo)
            {
                cityanimgo.SetActive(false);
            }
            UIManager.inst.cityCamera.gameObject.SetActive(false);
            BuildingController.UnselectBuilding();
		}
    }

    /// <summary>
    /// Hides the background, animation and camera without checking Initialized, and leaves the map
    /// and this object active. NGUITools.SetActive is used on the background.
    /// </summary>
    public void ForceHide()
    {
        NGUITools.SetActive(citybggo, false);
        if (null != cityanimgo)
        {
            cityanimgo.SetActive(false);
        }
        UIManager.inst.cityCamera.gameObject.SetActive(false);
        BuildingController.UnselectBuilding();
    }

    public void Teleport2Lord(Coordinate tar)
    {
        // From the city, the switch to the world map happens under the cloud cover, and the map
        // then enters advance teleport mode at the target. On the world map it enters teleport
        // mode directly. In any other game mode nothing happens.
        if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.CityMode)
        {
            UIManager.inst.Cloud.CoverCloud(() =>
            {
                OnLoadWorldMap();
                PVPSystem.Instance.Map.EnterTeleportMode(tar, TeleportMode.ADVANCE_TELEPORT);
                PVPSystem.Instance.Map.GotoLocation(tar, false);
            });

        }
        else if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode)
        {
            PVPSystem.Instance.Map.EnterTeleportMode(tar, TeleportMode.ADVANCE_TELEPORT);
            PVPSystem.Instance.Map.GotoLocation(tar, false);
        }
    }
   
}
