/*
 * Runs one tutorial step on screen, either as an NPC speech panel or as a highlighted click target
 * with an arrow and a mask. Assigning Data, through Open, starts the step. NPC steps go straight
 * to BeginAnimations. Click steps clear CurTarget so the once-per-second OnUpdate searches for the
 * object named by Data.parent, then moves the camera and calls Init. A tap on the trigger is
 * replayed by raycast on the UI beneath, and the dialog closes if something there handles clicks.
 * Close either advances at once through StartNext, which records pipeline progress and fires
 * onFinished, or sets needWait so that OnUpdate advances later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UI;
using Spine.Unity;
using System.Reflection;

public class TutorialDialog : MonoBehaviour, ITutorial
{
    /// <summary>
    /// Invisible widget over the target. Init sets its position and size from Data.ctPos and
    /// Data.ctSize, and OnClickGroupClicked casts its ray from this widget's centre.
    /// </summary>
    public UIWidget clickTriger;
    public GameObject arrow;
    public UI2DSprite mask;
    public GameObject npcGroup;
    public GameObject clickGroup;
    public UITexture npcImage;
    public SpineGenerator spineGenerator;

    /// <summary>
    /// End value of the ping-pong tween that Init starts in click mode; each tweened value is
    /// passed to ScaleAnimation.
    /// </summary>
    public int scalesize = 30;
    public float scaletime = 0.5f;

    public bool lockClick;

    private const string path = "Prefab/UI/Dialogs/Tutorial/";
    /// <summary>
    /// Scene path of the object that gets a hint mounted when an activity-center tutorial dialog is
    /// destroyed.
    /// </summary>
    private const string targetPath = "CityMap/MapRoot/buildings/activity";
    private const string npcImagePath = "Texture/STATIC_TEXTURE/tutorial_npc_07";

    /// <summary>
    /// Set from Data.mode in Init. Until Init runs it holds the enum default, NPC, which is what
    /// CloseDialogAnim would see.
    /// </summary>
    private Mode curMode;

    private Transform _curTarget;
    /// <summary>
    /// The setter also caches the target's name. A null _curTargetName is the signal for OnUpdate
    /// and Update that the target is still being searched for.
    /// </summary>
    public Transform CurTarget
    {
        get { return _curTarget; }
        set
        {
            _curTarget = value;
            _curTargetName = null == _curTarget ? null : _curTarget.name;
        }
    }

    private string _curTargetName;

    /// <summary>
    /// Map coordinates passed to the mini-map camera's GetAjustedPos when Data.isMiniMapCamera is
    /// set.
    /// </summary>
    private const int wonderXPos = 640;
    private const int wonderYPos = 1280;

    /// <summary>
    /// Cleared once a SkeletonAnimation shows up under spineGenerator, which ends Update's
    /// per-frame lookup.
    /// </summary>
    private bool findAnimation = true;
    private Vector3 cacheHeadPos = Vector3.zero;
    private Vector3 cacheBottomPos = Vector3.zero;

    public float npcmovetime = 1;

    #region datas
    /// <summary>
    /// Decremented once per secondEvent tick while needWait holds. When it reaches zero the step
    /// advances even though WaitOver is still false.
    /// </summary>
    private float waitTime = 5f;
    #endregion

    /// <summary>
    /// Compared with timer, which counts seconds. More than 10 missed searches for the target end
    /// the tutorial.
    /// </summary>
    const float STEP_DURATION = 10;                      //两步之间的等待时间
    /// <summary>
    /// Only trigger type 1 has a condition, namely that the fake march is present in the march
    /// system. Every other type reports false and relies on the waitTime countdown.
    /// </summary>
    private bool WaitOver
    {
        get
        {
            bool return_result = false;
            switch (Data.triggerType)
            {
                case 1:
                    return_result = null != GameEngine.Instance.marchSystem.marches[BeginnerAssistant.FAKE_MARCH_ID];
                    break;
            }
            return return_result;
        }
    }
    /// <summary>
    /// Set by Close for triggered steps. While it is true, Update does nothing and OnUpdate runs
    /// its countdown branch.
    /// </summary>
    private bool needWait;
    /// <summary>
    /// Checked by StartNext and by the delayed cloud callback, so a destroyed dialog never advances
    /// the tutorial.
    /// </summary>
    private bool _isDestroy;
    private int timer = 0;          //当不符合条件的时候，等上一段时间，时间到了自动跳过
    private Coroutine _coroutine;

    /// <summary>
    /// Giving CurTarget this dialog's own transform makes _curTargetName non-null. The Data setter
    /// clears it again for click steps, which starts the search.
    /// </summary>
    void Awake()
    {
        Oscillator.Instance.secondEvent += OnUpdate;
        CurTarget = transform;
    }

    /// <summary>
    /// The hint logic runs only while the Oscillator is still available. The step name must split
    /// into exactly two parts, "group.step", and the group part chooses which hint to mount.
    /// </summary>
    void OnDestroy()
    {
        _isDestroy = true;
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= OnUpdate;
            string[] names = Data.name.Split('.');
            if (names.Length != 2)
                return;
            if (names[0] == "Tutorial_activity_center")
                ShowDragonSoulHint();
            if (names[0] == "Tutorial_merlin_tower")
                ShowMerlinTowerHint(Data.parent);
            if (names[0] == "Tutorial_building_statue")
				ShowBuildingStatueHint(Data.parent);
        }
    }

    /// <summary>
    /// The bg collider blocks taps outside the step only when Data.lockClick is set. Init needs
    /// CurTarget in place for click mode, because it overlays the click group onto it.
    /// </summary>
    private void Init(float time)
    {
        transform.FindChild("bg").GetComponent<BoxCollider>().enabled = Data.lockClick;
        
        curMode = (Mode)Data.mode;
        
        if (curMode == Mode.NPC)
        {
            npcGroup.SetActive(true);
            clickGroup.SetActive(false);
            // Image choice, in order: an explicit Data.npcImage becomes a path suffix; otherwise
            // the Spine female NPC is used if a generator exists; otherwise the default static
            // texture.
            if (!string.IsNullOrEmpty(Data.npcImage))
            {
                string path = "Texture/STATIC_TEXTURE/tutorial_npc_" + Data.npcImage;

                BuilderFactory.Instance.HandyBuild(npcImage, path, null, true, false, string.Empty);
            }
            else if(spineGenerator != null)
            {
                string path = "Prefab/Spine/npc_female";

                spineGenerator.gameObject.SetActive(true);
                spineGenerator.spineobjectpath = path;
                spineGenerator.StartLoad();
            }
            else if (npcImage != null)
            {
                npcImage.gameObject.SetActive(true);
                BuilderFactory.Instance.HandyBuild(npcImage, npcImagePath, null, true, false, string.Empty);
            }

            npcGroup.GetComponentInChildren<INPCMode>().SeedData(Data.npcText);

            // Forces every NPC widget to full alpha, so a step shown after an earlier fade-out
            // starts visible.
            NPCGroupFadeout(1);
        }
        else if (curMode == Mode.CLICK)
        {
            npcGroup.SetActive(false);
            clickGroup.SetActive(true);
            arrow.transform.localPosition = Data.arrowPos;
            arrow.transform.localRotation = Data.arrowRot;
            arrow.transform.localScale = Data.arrowScale;
            mask.width = (int)Data.maskSize.x;
            mask.height = (int)Data.maskSize.y;
            // Tweens from 0 to scalesize over scaletime seconds and back again, endlessly, calling
            // ScaleAnimation with each value.
            Hashtable ht = iTween.Hash("from", 0, "to", scalesize, "time", scaletime, "easetype", iTween.EaseType.easeInOutCubic, "looptype", iTween.LoopType.pingPong, "onupdate", "ScaleAnimation");
            iTween.ValueTo(gameObject, ht);
            // Places the click group over the target's position. Update repeats this every frame
            // so the group follows a target that moves.
            NGUIMath.OverlayPosition(clickGroup.transform, CurTarget);
            Vector3 z = clickGroup.transform.localPosition;
            // Overlaying overwrites z, so z is forced back to -1 afterwards.
            z.z = -1f;
            clickGroup.transform.localPosition = z;

            clickTriger.transform.localPosition = Data.ctPos;
            clickTriger.width = (int)Data.ctSize.x;
            clickTriger.height = (int)Data.ctSize.y;
            clickTriger.ResizeCollider();
        }
    }

    /// <summary>
    /// Does nothing if the activity building is not in the scene. When it is found, a hint is
    /// mounted on it and the tip count starts.
    /// </summary>
    private void ShowDragonSoulHint()
    {
        GameObject target = GameObject.Find(targetPath);
        if (null != target)
        {
            LinkerHub.Instance.MountHint(target.transform, 0, null);
            LinkerHub.Instance.StartTipCount();
        }
    }

	private void ShowBuildingStatueHint(string parent)
	{
		GameObject target = GameObject.Find(parent);
		if (null != target)
		{
			LinkerHub.Instance.MountHint(target.transform, 0, null);
		}
	}

    private void ShowMerlinTowerHint(string parent)
    {
        GameObject target = GameObject.Find(parent);
        if (null != target)
        {
            LinkerHub.Instance.MountHint(target.transform, 0, null);
        }
    }

    private void ShowJoinAllianceGuide()
    {
    }

    /// <summary>
    /// Runs once per second and has two phases, chosen by _curTargetName. With a target and
    /// needWait set, it counts down. For trigger type 1 it pokes the cloud, shows the march, and
    /// calls StartNext Data.duration seconds later. needWait is cleared straight away so that this
    /// branch fires only once. Without a target, it searches by Data.parent.
    /// </summary>
    private void OnUpdate(int delta)
    {
        if (null != _curTargetName)
        {
            if (needWait)
            {
                waitTime--;
                if (WaitOver)
                {
                    switch (Data.triggerType)
                    {
                        case 1:
                            UIManager.inst.Cloud.PokeCloud(() =>
                            {
                                if (_isDestroy)
                                    return;
                                BeginnerAssistant.Instance.ToViewMarch();
                                Utils.ExecuteInSecs(Data.duration, StartNext);
                            });
                            break;
                    }
                    needWait = false;
                }
                else
                {
                    if (waitTime <= 0)
                    {
                        needWait = false;
                        StartNext();
                    }
                }
            }
        }
        else
        {
            GameObject obj = GameObject.Find(Data.parent);
            bool find = false;
            if (null != obj)
            {
                // PublicHUD objects can stay active while the HUD is hidden, so for them the HUD's
                // own IsShow flag decides whether the target counts as found.
                if (Data.parent.Contains("PublicHUD"))
                {
                    find = UIManager.inst.publicHUD.IsShow;
                }
                else
                    find = obj.activeInHierarchy;
            }
            if (find)
            {
                timer = 0;
                CurTarget = obj.transform;
                BeginAnimations();
            }
            else
            {
                // With stopWait, the first failed search ends the tutorial. Otherwise timer has to
                // exceed STEP_DURATION, which happens on the 11th consecutive miss; a success
                // resets it.
                if (Data.stopWait)
                {
                    ForceSkipProcess();
                    TutorialManager.Instance.Terminate();
                    return;
                }
                timer++;
                if (timer > STEP_DURATION)
                {
                    ForceSkipProcess();
                    TutorialManager.Instance.Terminate();
                }
            }
        }
    }

    /// <summary>
    /// In click mode the overlay is redone every frame after the target is found. The Spine lookup
    /// runs only while no target is set.
    /// </summary>
    void Update()
    {
        if (needWait)
            return;
        if (null != _curTargetName)
        {
            if (curMode == Mode.CLICK)
            {
                NGUIMath.OverlayPosition(clickGroup.transform, CurTarget);
                Vector3 z = clickGroup.transform.localPosition;
                z.z = -1f;
                clickGroup.transform.localPosition = z;
            }
            return;
        }
        if (findAnimation && spineGenerator != null)
        {
            SkeletonAnimation spine = spineGenerator.GetComponentInChildren<SkeletonAnimation>();
            if (spine != null)
            {
                findAnimation = false;
            }
        }
    }

    private void ScaleAnimation(float value)
    {

    }

    private bool CanSkipDirectlyWhenNoTarget(string tutorialName)
    {
        return tutorialName == "Tutorial_avalon_artifact.2" || tutorialName == "Tutorial_building_statue.2" || tutorialName == "dragon_knight_tutorial_make_equipment.6";
    }

    #region hard code
    /// <summary>
    /// These two steps target map tiles that are found at runtime rather than by scene path, so
    /// each starts a coroutine that sets CurTarget and calls Init itself.
    /// </summary>
    private void UglyHardCode()
    {
        if ("Tutorial_kingdom.3" == Data.name)
        {
            StartCoroutine(BeginFindFarm());
        }

        if ("testb_Tutorial_monster.3" == Data.name)
        {
            StartCoroutine(BeginFindMonster());
        }
    }

    /// <summary>
    /// Yields one frame at a time until PVP mode is active, then looks for the farm or sawmill
    /// nearest the player's city. Because a tile has no fixed scene object, an empty object on the
    /// Tile layer is created at the tile's position to act as the target, one second after the map
    /// moves there. Init is called directly, with no camera tween. If no tile is found, the
    /// pipeline is marked finished and the tutorial ends.
    /// </summary>
    IEnumerator BeginFindFarm()
    {
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            yield return null;
        }
        Coordinate cor = PlayerData.inst.playerCityData.cityLocation;
        TileData td = PVPMapData.MapData.GetSingleNearFarmOrSwamill(cor);
        if (td != null)
        {
            PVPSystem.Instance.Map.GotoLocation(td.Location);
            yield return new WaitForSeconds(1f);
            GameObject resource = new GameObject();
            resource.transform.parent = PVPSystem.Instance.Map.Resources;
            resource.transform.localPosition = td.Position;
            resource.transform.localScale = Vector3.one;
            resource.layer = LayerMask.NameToLayer("Tile");
            CurTarget = resource.transform;
            Init(0);
        }
        else
        {
            Debug.LogError("can not find farm!!!");
            ForceSkipProcess();
            TutorialManager.Instance.Terminate();
        }
    }

    IEnumerator BeginFindMonster()
    {
        while (GameEngine.Instance.CurrentGameMode != GameEngine.GameMode.PVPMode)
        {
            yield return null;
        }
        Coordinate cor = PlayerData.inst.playerCityData.cityLocation;
        TileData td = PVPMapData.MapData.GetSingleNearMonster(cor);
        if (td != null)
        {
            PVPSystem.Instance.Map.GotoLocation(td.Location);
            // The tile view loads its asset asynchronously, so the coroutine polls once per frame
            // until the asset exists.
            while (null == td.TileView.TileAsset)
            {
                yield return null;
            }
            CurTarget = td.TileView.TileAsset.transform;
            Init(0);
        }
        else
        {
            Debug.LogError("can not find monster!!!");
            ForceSkipProcess();
            TutorialManager.Instance.Terminate();
        }
    }

    private void RemoveHardCodeDelegate()
    {

    }

    #endregion

    public void OnTrigerClicked()
    {
        SendRay(UICamera.currentTouch.pos);
    }

    /// <summary>
    /// The tutorial layer is switched off during the raycast so the ray hits the game UI
    /// underneath, and switched back on afterwards. The hovered object receives both an OnClick
    /// message and its UIEventTrigger's onClick. If the raycast misses, the dialog stays open.
    /// </summary>
    private void SendRay(Vector2 pos)
    {
        bool res = false;
        TutorialManager.Instance.ActiveTutorialLayer(false);
        if (UICamera.Raycast(pos))
        {
            UICamera.hoveredObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            UIEventTrigger uiet = UICamera.hoveredObject.GetComponent<UIEventTrigger>();
            if (null != uiet && null != uiet.onClick)
                EventDelegate.Execute(uiet.onClick);

            // Reflection decides whether the tap counted: any MonoBehaviour on the hovered object
            // that declares a method named OnClick, public or not, makes res true.
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic;
            bool find = false;
            MonoBehaviour[] behaviours = UICamera.hoveredObject.GetComponents<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                MethodInfo[] methods = behaviour.GetType().GetMethods(flags);
                foreach (MethodInfo method in methods)
                {
                    if ("OnClick" == method.Name)
                        find = true;
                }
            }

            // Short-circuit evaluation means ForceSkip, which closes a dialog, runs only when
            // neither of the first two conditions matched.
            res = find || null != uiet && null != uiet.onClick || ForceSkip();
        }
        TutorialManager.Instance.ActiveTutorialLayer(true);

        if (res)
        {
            CloseDialogAnim();
        }
    }

    /// <summary>
    /// For one named step, counts the tap as handled after closing the current UI dialog.
    /// </summary>
    private bool ForceSkip()
    {
        if ("Tutorial_kingdom.5" == Data.name)
        {
            UIManager.inst.CloseDlg();
            return true;
        }
        return false;
    }

    public void OnNPCGroupClicked()
    {
        // For this step, taps are ignored until PVP mode is active and the PVP system reports
        // ready.
        if ("Tutorial_kingdom.2" == Data.name)
        {
            if (GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode && PVPSystem.Instance.IsReady)
            {
                CloseDialogAnim();
            }
        }
        else
            CloseDialogAnim();
    }
    public void OnClickGroupClicked()
    {
        // Only in the second A/B variant (the "high resolution" one) does tapping the pointer group
        // count: the ray is cast from the trigger's centre, not from the touch point.
        if (TutorialManager.ABTestType.Second == TutorialManager.Instance.Resolution)
        {
            Vector3 pos = UIManager.inst.ui2DOverlayCamera.WorldToScreenPoint(clickTriger.transform.position);
            SendRay(pos);
        }
    }

    #region camera move&animation
    /// <summary>
    /// Chooses how the camera reaches the target before Init runs. NPC steps, and steps with
    /// ignoreCamera, call Init at once. Otherwise the mini-map camera or the city camera is tweened
    /// over Data.smoothTime, and Init runs when the tween finishes. onFinished is cleared before
    /// the handler is added so that handlers left on a reused tween do not fire. The gameObject
    /// check relies on Unity's overloaded null for destroyed objects.
    /// </summary>
    public void BeginAnimations()
    {
        if (Data.ignoreCamera || Data.mode == (int)Mode.NPC)//不移动摄像机
        {
            Init(0);
        }
        else if (Data.isMiniMapCamera)
        {
            MiniMapCamera cam = MiniMapSystem.Instance.TheCamera;
            Camera mapCamera = cam.GetComponent<Camera>();
            Vector3 cpos = cam.GetAjustedPos(wonderXPos, wonderYPos);
            TweenPosition move = TweenPosition.Begin(mapCamera.gameObject, Data.smoothTime, cpos);
            move.onFinished.Clear();
            move.onFinished.Add(new EventDelegate(() =>
            {
                if (null != gameObject)
                {
                    Init(0);
                    move.onFinished.Clear();
                }
            }));
        }
        else
        {
            CityCamera cam = UIManager.inst.cityCamera;
            UICamera ui = cam.GetComponent<UICamera>();
            // The zoom smoothing grows in proportion to smoothTime; for example, 1 second gives
            // 121/361, which is about 0.335.
            cam.zoomSmoothFactor = Data.smoothTime * 121f / 19f / 19f;
            cam.TargetZoom = Data.cityCameraZoom;
            TweenPosition move = TweenPosition.Begin(ui.gameObject, Data.smoothTime, Data.cameraPos);
            move.onFinished.Clear();
            move.onFinished.Add(new EventDelegate(() =>
            {
                if (null != gameObject)
                {
                    Init(0);
                    move.onFinished.Clear();
                }
            }));
        }
    }

    #endregion

    /// <summary>
    /// Marks the running pipeline that contains this step's group as "finished", so a skipped step is
    /// not retried.
    /// </summary>
    private void ForceSkipProcess()
    {
        string[] names = Data.name.Split('.');
        if (names.Length != 2)
            return;
        foreach (KeyValuePair<string, List<string>> k in NewTutorial.Instance.DataSource.pipeline)
        {
            for (int i = 0; i < k.Value.Count; i++)
            {
                // Contains is a substring match on the group name, and only the pipeline whose key
                // equals the running tutorial qualifies. The method returns after the first match,
                // so one record is written at most.
                if (k.Value[i].Contains(names[0]) && k.Key == NewTutorial.Instance.Tutorial)
                {
                    string ret = "finished";

                    NewTutorialRecord newRecord = NewTutorial.Instance.GetNewRecord();
                    if (newRecord.currentProcess.ContainsKey(k.Key))
                    {
                        newRecord.currentProcess[k.Key] = ret;
                    }
                    else
                    {
                        newRecord.currentProcess.Add(k.Key, ret);
                    }
                    newRecord.DebugLog();
                    NewTutorial.Instance.SetTutorialProgress(newRecord);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Every pipeline that lists this step by exact name gets its next entry stored as the current
    /// process, or "finished" after the last entry. With [a.1, a.2, a.3], finishing a.2 stores a.3
    /// and finishing a.3 stores "finished". Unlike ForceSkipProcess, this updates all matching
    /// pipelines.
    /// </summary>
    private void NewRecordProgress()
    {
        foreach (KeyValuePair<string, List<string>> k in NewTutorial.Instance.DataSource.pipeline)
        {
            if (k.Value.Contains(Data.name))
            {
                int index = k.Value.IndexOf(Data.name);
                string ret = null;
                if (index == k.Value.Count - 1)
                {
                    ret = "finished";
                }
                else
                {
                    ret = k.Value[index + 1];
                }

                NewTutorialRecord newRecord = NewTutorial.Instance.GetNewRecord();
                if (newRecord.currentProcess.ContainsKey(k.Key))
                {
                    newRecord.currentProcess[k.Key] = ret;
                }
                else
                {
                    newRecord.currentProcess.Add(k.Key, ret);
                }
                newRecord.DebugLog();
                NewTutorial.Instance.SetTutorialProgress(newRecord);
            }
        }
    }

    #region close dialog
    /// <summary>
    /// NPC mode fades every NPC widget from alpha 1 to 0 over npcmovetime seconds, then calls Close
    /// from OnFadeoutComplete. Click mode closes at once.
    /// </summary>
    public void CloseDialogAnim()
    {
        if (curMode == Mode.NPC)
        {
            UIRoot root = UIManager.inst.uiRoot;
            float screenHeight = root.manualHeight / 2;
            Hashtable ht = iTween.Hash("from", 1, "to", 0, "time", npcmovetime, "easetype", "Linear", "onupdate", "NPCGroupFadeout", "oncomplete", "OnFadeoutComplete");
            iTween.ValueTo(gameObject, ht);
        }
        else if (curMode == Mode.CLICK)
        {
            Close();
        }

    }

    void ShiftNpcGroupBoxCollider(bool v)
    {
        BoxCollider[] bc = npcGroup.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider b in bc)
        {
            b.enabled = v;
        }
    }

    void ShiftClickGroupBoxCollider(bool v)
    {
        BoxCollider[] bc = clickGroup.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider b in bc)
        {
            b.enabled = v;
        }
    }

    /// <summary>
    /// Receives the iTween onupdate value and applies it as the alpha of every widget under the NPC
    /// group.
    /// </summary>
    void NPCGroupFadeout(float value)
    {
        UIWidget[] ws = npcGroup.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget w in ws)
        {
            w.alpha = value;
        }
    }

    void OnFadeoutComplete()
    {
        Close();
    }
    #endregion

    private TutorialData _data;

    /// <summary>
    /// The setter starts the step. NPC steps begin right away. Click steps clear CurTarget, so
    /// OnUpdate begins searching, and two hard-coded steps also start their map-tile coroutine.
    /// </summary>
    public TutorialData Data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
            if (Data.mode == (int)Mode.NPC)
            {
                BeginAnimations();
            }
            else
            {
                CurTarget = null;
                UglyHardCode();
            }
        }
    }

    public Action onFinished
    {
        get;
        set;
    }

    public void ResetSelf()
    {
    }

    /// <summary>
    /// Entry point from the tutorial system; assigning Data is what starts the step.
    /// </summary>
    public void Open(Parameter orgParam)
    {
        Data = orgParam.td;
    }

    /// <summary>
    /// Re-enables the bg collider, hides both groups, and stops this object's tweens. A positive
    /// triggerType defers advancing: type 1 covers the screen with cloud, which OnUpdate's type-1
    /// branch pokes later. Zero or negative types advance immediately.
    /// </summary>
    public void Close()
    {
        transform.FindChild("bg").GetComponent<BoxCollider>().enabled = true;
        npcGroup.SetActive(false);
        clickGroup.SetActive(false);
        iTween.Stop(gameObject);
        if (Data.triggerType > 0)
        {
            switch (Data.triggerType)
            {
                case 1:
                    UIManager.inst.Cloud.CoverCloud();
                    needWait = true;
                    break;
                default:
                    // Other trigger types advance when the waitTime countdown in OnUpdate runs out.
                    needWait = true;
                    break;
            }
        }
        else
        {
            StartNext();
        }
    }

    /// <summary>
    /// Progress is saved before onFinished fires, so the listener already sees the next step
    /// recorded.
    /// </summary>
    void StartNext()
    {
        if (_isDestroy)
            return;
        NewRecordProgress();
        if (null != onFinished)
            onFinished();
    }

    public class Parameter
    {
        public TutorialData td;
    }


    public enum Mode
    {
        NPC,
        CLICK
    }
}
