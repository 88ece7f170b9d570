/*
 * Runs a queue of TutorialData steps through a single tutorial dialog. Startup starts at once, or
 * waits on UIManager events while dialogs, popups or a system blocker are open; ignoreUI and
 * certain step names skip that wait. StartTutorial creates the dialog, wires its onFinished to
 * NextStep, saves camera zoom and event masks, and limits input to the tutorial layer. Each
 * NextStep drops the head of the queue and opens the next step. An empty queue leads to Terminate,
 * which restores the cameras and destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UI;

public class TutorialManager : MonoBehaviour
{
	private static TutorialManager _instance;

	public enum ABTestType{
		Basic = 0,
		Second
	}

	public long EpicQuest;

	ABTestType resolution = ABTestType.Second;
    public ABTestType Resolution
    {
        get { return resolution; }
        set { resolution = value; }
    }

	ABTestType earlyGoalType;
	public ABTestType EarlyGoalType 
    {
        get { return earlyGoalType; }
        set { earlyGoalType = value; }
    }

	long joinAllianceStrongholdLevel;
	public long JoinAllianceStrongholdLevel 
    {
        get { return joinAllianceStrongholdLevel; }
        set { joinAllianceStrongholdLevel = value; }
    }

	long enterWonderStrongholdLevel;
	public long EnterWonderStrongholdLevel 
    {
        get { return enterWonderStrongholdLevel; }
        set { enterWonderStrongholdLevel = value; }
    }
	
	long lastJoinAllianceLevel;
	public long LastJoinAllianceLevel 
    {
        get { return lastJoinAllianceLevel; }
        set { lastJoinAllianceLevel = value; }
    }

	long lastEnterWonderLevel;
	public long LastEnterWonderLevel 
    {
        get { return lastEnterWonderLevel; }
        set { lastEnterWonderLevel = value; }
    }

	long _cityMapType = 0;
	public long CityMapType {
		get {
			return _cityMapType;
		}

		set {
			_cityMapType = value;
		}
	}

	List<TutorialData> dataQueue;

	public List<TutorialData> DataQueue
    {
        get { return dataQueue; }
        set { dataQueue = value; }
    }
	public static TutorialManager Instance
	{
		get
		{
			if (_instance==null)
			{
				// Found in the scene on first access and cached afterwards; throws if the scene
				// has none. DataQueue is replaced with an empty list only at this first lookup.
				_instance = (TutorialManager)FindObjectOfType(typeof(TutorialManager));
				
				if (_instance==null)
				{
					throw(new System.ArgumentException("TutorialManager hasn't been created yet."));
				}

				_instance.DataQueue = new List<TutorialData>();
			}
			return _instance;
		}
	}

	GameObject dialog;	
	public TutorialDialog TutorialDialogObj
	{
		get
		{
			if(null != dialog)	{

				return dialog.GetComponent<TutorialDialog>();	
			}	
			return null;
		}
	}

	public bool IsRunning{
		get{
			return isRunning;
		}
		set{
			// onTutotialStart fires only on a false-to-true change; setting false raises nothing.
			if(!isRunning && value){
                
                if (onTutotialStart != null)
                {
                    onTutotialStart();
                }
			}
			isRunning = value;
		}
	}
	bool isRunning = false;
	public bool IsPause{
		get{
			return isPause;
		}
	}
	bool isPause = false;

    public System.Action onTutotialStart;
    public System.Action onTutotialFinished;


	public void Startup()
	{
        // Reads DataQueue[0], so the queue must be non-empty or the list indexer throws. Steps
        // with ignoreUI, or with one of these names, start even while UI is open.
        bool showWhenUIHide = !DataQueue[0].ignoreUI && DataQueue[0].name != "Tutorial_hero_summon.1" && DataQueue[0].name != "Tutorial_collect_dragon.1" && DataQueue[0].name != "Tutorial_growup_path_second.1" && DataQueue[0].name != "Tutorial_new_battlecoming.1"
            && DataQueue[0].name != "dragon_knight_tutorial_chest.1" && DataQueue[0].name != "dragon_knight_tutorial_equip.1" && DataQueue[0].name != "dragon_knight_tutorial_fail_yes.1" && DataQueue[0].name != "dragon_knight_tutorial_fail_no.1" && DataQueue[0].name != "dragon_knight_tutorial_make_equipment.1";

        if (showWhenUIHide)
        {
            if (UIManager.inst.dialogStackCount != 0 || UIManager.inst.popupStackCount != 0 || UIManager.inst.HasSystemBlocker)
            {
                // These handlers stay attached until Terminate. Events that fire after the start
                // reach StartTutorial, which returns early because IsRunning is set.
                UIManager.inst.onPublicHudStateChange += OnPublicHudShow;
                UIManager.inst.onAllPopupClosed += OnPublicHudShow;
                UIManager.inst.onAllSystemBlockerClosed += OnPublicHudShow;
                return;
            }
        }
        StartTutorial();
    }

    private void OnPublicHudShow(bool show)
    {
        // Starts only when all three checks are clear, whichever event fired; the show flag is
        // ignored.
        if (UIManager.inst.dialogStackCount == 0 && UIManager.inst.popupStackCount == 0 && !UIManager.inst.HasSystemBlocker)
        {
            StartTutorial();
        }
    }

    private void StartTutorial()
    {
        if (DataQueue.Count == 0 || IsRunning)
            return;

        CreateDialogInstance();

        // 绑定事件
        TutorialDialog TutorialScript = dialog.GetComponent<TutorialDialog>();
        TutorialScript.onFinished += NextStep;

        // Set on the field rather than through the setter, so onTutotialStart is raised only once,
        // at the end of this method.
        isRunning = true;

        CityCamera camera = UI.UIManager.inst.cityCamera;
        _zoomFactorCache = camera.zoomSmoothFactor;
        _zoomSpeedCache = camera.zoomSpeed;

        // Masks must be cached before ActiveTutorialLayer(true) zeroes them. Otherwise the
        // originals are lost for Pause and Terminate.
        CacheOldCameraLayerMask();
        ActiveTutorialLayer(true);

        BeginTutorial();


        if (onTutotialStart != null)
        {
            onTutotialStart();
        }
    }

    private void CreateDialogInstance()
    {
        // 如果Dialog还没创建
        if (null == dialog)
        {
            // 创建Dialog
            Object TutorialPrefab = AssetManager.Instance.HandyLoad("Prefab/UI/Dialogs/Tutorial/Tutorial");
            dialog = Instantiate(TutorialPrefab) as GameObject;

            // Assigning the parent keeps the world scale, so the local scale is reset to one
            // afterwards.
            dialog.transform.parent = UIManager.inst.ui2DOverlayCamera.transform;
            dialog.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Terminates the tutorial
    /// </summary>
	public void Terminate()
	{
        if (!IsRunning)
            return;

        // Goes through the setter, but no start event fires because the value is false.
        IsRunning = false;
        isPause = false;


        CityCamera camera = UI.UIManager.inst.cityCamera;
        camera.zoomSmoothFactor = _zoomFactorCache;
        camera.zoomSpeed = _zoomSpeedCache;

        TutorialDialog TutorialScript = dialog.GetComponent<TutorialDialog>();
        TutorialScript.onFinished -= NextStep;

        // Removing the three UIManager handlers here lets a later Startup that has to wait attach
        // them afresh.
        UIManager.inst.onPublicHudStateChange -= OnPublicHudShow;
        UIManager.inst.onAllPopupClosed -= OnPublicHudShow;
        UIManager.inst.onAllSystemBlockerClosed -= OnPublicHudShow;

        DestoryDialogInstance();
        // Restores the exact cached masks. ActiveTutorialLayer(false) differs: it also adds the
        // tile and PVP UI layers to the tile camera.
        ResetCameraLayer();

        NewTutorial.Instance.Dispose();


        if (onTutotialFinished != null)
        {
            onTutotialFinished();
        }
    }

    /// <summary>
    /// Pause the tutorial
    /// </summary>
    public void Pause()
    {
        if (!isPause && IsRunning)
        {
            // Hiding the dialog and restoring input lets the player use the normal UI until
            // Resume. Resume does not check IsRunning, but Terminate clears isPause.
            dialog.SetActive(false);
            ActiveTutorialLayer(false);
            isPause = true;

        }
    }


    /// <summary>
    /// Resume the tutorial
    /// </summary>
    public void Resume()
    {
        if (isPause)
        {
            dialog.SetActive(true);
            ActiveTutorialLayer(true);
            isPause = false;
        }
    }

    private void DestoryDialogInstance()
    {
        dialog.gameObject.SetActive(false);

        dialog.transform.parent = null;
        // Unity defers Destroy to the end of the frame, so the object is also deactivated and
        // detached at once. Clearing the field makes CreateDialogInstance build a new dialog next
        // time.
        Destroy(dialog);

        dialog = null;
    }

    class BITutorialStep
    {
        public string key = "tutorial_step";
        public string value;
    }

    /// <summary>
    /// Serialized by JsonFx into the analytics payload, with each d_cN field becoming an object
    /// holding key and value.
    /// </summary>
    class BIFormat
    {
        public BITutorialStep d_c1;
        public BITutorialStep d_c2;
        public BITutorialStep d_c3;
    }

    /// <summary>
    /// Begins the tutorial
    /// </summary>
    private void BeginTutorial()
    {
        if (DataQueue.Count > 0)
        {
            // Analytics are sent only outside the editor. step1 keeps the default key
            // "tutorial_step" and a value such as "3 Tutorial_x.1", that is npcindex, a space,
            // then the name.
            if (!UnityEngine.Application.isEditor)
            {
                BITutorialStep step0 = new BITutorialStep();
                step0.key = "action";
                step0.value = "step";
                BITutorialStep step1 = new BITutorialStep();
                step1.value = DataQueue[0].npcindex + " " + DataQueue[0].name;
                step1.value = DataQueue[0].npcindex + " " + DataQueue[0].name;

                BITutorialStep step2 = new BITutorialStep();
                step2.key = "opening";
                step2.value = OpeningCinematicManager.Instance.Resolution.ToString();

                BIFormat _data = new BIFormat()
                {
                    d_c1 = step0,
                    d_c2 = step1,
                    d_c3 = step2
                };

                string content = Pathfinding.Serialization.JsonFx.JsonWriter.Serialize(_data);

                Ixnelix.IxnelixBi.Instance.TraceEvent("tutorial", content);

                // Reaching this named step also reports tutorial completion to two trackers.
                if ("Tutorial_military_tent.1" == DataQueue[0].name)
                {
                    TrackEvent.Instance.TraceEventToFirebase("completed_tutorial");
                    TrackEvent.Instance.TraceEventToFB("Completed Tutorial");
                }
            }

            LinkerHub.Instance.DisposeHintAnyway();  

            TutorialDialog TutorialScript = dialog.GetComponent<TutorialDialog>();
            
            // The dialog shows the head of the queue. That step stays at the head until onFinished
            // calls NextStep.
            TutorialScript.Open(new TutorialDialog.Parameter()
                                {
                                    td = DataQueue[0],
                                });
        }
        else
        {            
            // Reached once the last step has been removed; an empty queue ends the tutorial.
            Terminate();

        }
    }

	/// <summary>
	/// Advances to next step
	/// </summary>
	public void NextStep()
	{
	    // Requires a non-empty queue; called through the dialog's onFinished.
	    DataQueue.RemoveAt(0);

	    BeginTutorial();
    }
	
	LayerMask cacheCityCamera = 0;
	LayerMask cacheTileCamera = 0;
	LayerMask cacheUI2DCamera = 0;
	LayerMask cacheUIOverlay2DCamera = 0;
	
	UICamera ccamera;
	UICamera tcamera;
	UICamera u2camera;
	UICamera u2Overlaycamera;

	private void CacheOldCameraLayerMask(){

		ccamera = UI.UIManager.inst.cityCamera.GetComponent<UICamera>();
		cacheCityCamera = ccamera.eventReceiverMask;
		
		tcamera = UI.UIManager.inst.tileCamera.GetComponent<UICamera>();
		cacheTileCamera = tcamera.eventReceiverMask;
		
		u2camera = UI.UIManager.inst.ui2DCamera.GetComponent<UICamera>();
		cacheUI2DCamera = u2camera.eventReceiverMask;
		
		u2Overlaycamera = UI.UIManager.inst.ui2DOverlayCamera.GetComponent<UICamera>();
		cacheUIOverlay2DCamera = u2Overlaycamera.eventReceiverMask;
		
	}

    /// <summary>
    /// Relies on the UICamera fields and cached masks set by CacheOldCameraLayerMask in
    /// StartTutorial.
    /// </summary>
    public void ActiveTutorialLayer(bool active)
    {
		if(active) {
			// A zero mask stops these cameras from delivering input. The overlay keeps its own
			// mask plus the tutorial layer bit; for example, layer 12 adds 1 << 12 = 4096.
			u2camera.eventReceiverMask = 0;
			ccamera.eventReceiverMask = 0;
			tcamera.eventReceiverMask = 0;
			
			UICamera cam = u2Overlaycamera;

            cam.eventReceiverMask |= ((LayerMask) (1 << GameEngine.Instance.TutorialLayer));
		}else {
			u2camera.eventReceiverMask = cacheUI2DCamera;
			ccamera.eventReceiverMask = cacheCityCamera;
			// While paused, the tile camera gets the tile and PVP UI layers on top of its cached
			// mask.
			tcamera.eventReceiverMask = cacheTileCamera | (1 << GameEngine.Instance.TileLayer | 1 << GameEngine.Instance.PVPUILayer);

			u2Overlaycamera.eventReceiverMask = cacheUIOverlay2DCamera;
		}
    }
	
	
	public void ResetCameraLayer(){
		u2camera.eventReceiverMask = cacheUI2DCamera;
		ccamera.eventReceiverMask = cacheCityCamera;
		tcamera.eventReceiverMask = cacheTileCamera;

		u2Overlaycamera.eventReceiverMask = cacheUIOverlay2DCamera;
		
	}

    /// <summary>
    /// Filled in StartTutorial and written back to the city camera in Terminate.
    /// </summary>
    float _zoomFactorCache = 0.0f;

    float _zoomSpeedCache = 0.0f;

	public bool CheckTutorialIsFinish(){
		// The skip flag counts as finished without reading the record.
		if(NewTutorial.skipTutorial) {
			return true;
		}
		string data = string.Empty;			
		data = NewTutorial.Instance.GetRecordPoint("beginner");
		
		return "finished" == data ;
	}

    public void SendRecordEarlyGoalRequest(string type,System.Action<bool,object> callback = null)
    {
        Hashtable hashtable = new Hashtable();
        hashtable["type"] = type;


        // The callback runs only on success; on failure the caller gets no call at all.
        MessageHub.inst.GetPortByAction("Player:recordEarlyGoalTutorial").SendRequest(hashtable, (bool ret, object data) =>
        {
            if (ret)
            {
                if (callback != null)
                {
                    callback(ret, data);
                }
            }

        },false);
    }
}
