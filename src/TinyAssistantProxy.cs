/*
 * Runs guidance steps one at a time from a queue, through a single lazily created instance.
 * AddTask and AddUITask copy their arguments into a TinyAssistantData, pick a task subclass by
 * AssistantType and enqueue it. Next dequeues and executes the next task. A task's Finish calls
 * Next again, so completing one step starts the following one. The Start…Guide methods share one
 * order: Reset to drop any running guide, enqueue a sequence, then Next. Initialize subscribes to
 * city building events so a new build or upgrade job can start the speed-up guide; Dipose
 * unsubscribes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Data;
using DB;
using UI;
using Pathfinding.Serialization.JsonFx;


public class TinyAssistantProxy
{
    /// <summary>
    /// JSON shape read by HintTrigger: an AssistantType name plus its string arguments, which are
    /// passed to AddTask in order.
    /// </summary>
    public class TaskContent
    {
        public string type;
        public List<string> param = null;
    }
    
    /// <summary>
    /// AddTask maps each value to a task class; None and undefined values produce no task.
    /// </summary>
    public enum AssistantType
    {
        None = 0,

        BUILDING = 1,
        NPC_DIALOG=2,
        UI_ELEMENTS =3,
        UI_POPUP_ELEMENTS =4,
        HUD_QUEST = 5,
        HUD_ALLIANCE = 6,
        HUD_KINGDOM = 7,
        HUD_SEARCH_MONSTER = 8,
        HUD_PLAYER = 9,
        HUD_GOLD = 10,
        HUD_GROUP_QUEST = 11,
    }

    #region member variable
    private static TinyAssistantProxy _instance;
    /// <summary>
    /// Task that has been executed and not yet finished; null when idle, which IsRunning relies on.
    /// </summary>
    private TinyAssistantTask _current;
    private Queue<TinyAssistantTask> _tasks = new Queue<TinyAssistantTask>();
    #endregion

	#region interface

    public static TinyAssistantProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TinyAssistantProxy();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Disposes queued tasks without running them, which sets their isDestroy flag so a later
    /// Finish on them does nothing.
    /// </summary>
    void Clear()
    {
        while (_tasks.Count > 0)
        {
            var task = _tasks.Dequeue();
            task.Dipose();
        }
    }

    /// <summary>
    /// Needs CityData to exist at call time; if it is null, no events are hooked and building jobs
    /// never trigger the speed-up guide.
    /// </summary>
    public void Initialize()
    {
        if (PlayerData.inst.CityData != null)
        {
            PlayerData.inst.CityData.onCreateBuilding += OnCreateBuilding;
            PlayerData.inst.CityData.onUpgradeBuilding += OnUpgradeBuilding;
        }
    }

    private void OnCreateBuilding(CityManager.BuildingItem build,long jobId)
    {
        // A positive jobId means the new building has a running job worth speeding up.
        if (jobId > 0)
        {
            StartSpeedUpGuide(build.mBuildingId);
        }
    }

    private void OnUpgradeBuilding(CityManager.BuildingItem build, bool hasJob)
    {
        if (hasJob)
        {
            if (build.mType == "stronghold")
            {
            }
            StartSpeedUpGuide(build.mBuildingId);
        }
    }

    /// <summary>
    /// sample. AddTask(TinyAssistantProxy.AssistantType.NPC_DIALOG, "dragon_knight_tutorial_2");
    /// </summary>
    /// <param name="type"></param>
    /// <param name="param"></param>
    public void AddTask(AssistantType type,params string[] param)
    {
        // Arguments fill slots by position: for example AddTask(BUILDING, "knights_hall") sets
        // only Param1, and a third argument is parsed into ExtraData.
        TinyAssistantData data = new TinyAssistantData();
        TinyAssistantTask task = null;
        data.Type = type;
        if (param.Length > 0)
        {
            data.Param1 = param[0];
        }
        if (param.Length > 1)
        {
            data.Param2 = param[1];
        }
        if (param.Length > 2)
        {
            long extrData = 0;
            // TryParse leaves 0 when the text is not a valid long, so a bad third argument becomes
            // ExtraData 0.
            long.TryParse(param[2], out extrData);
            data.ExtraData = extrData;
        }
        switch (type)
        {
            case AssistantType.BUILDING:
                task = new TinyAssistantFocusBuildTask();
                break;
            case AssistantType.NPC_DIALOG:
                task = new TinyAssistantNpcDialogTask();
                break;
            case AssistantType.UI_ELEMENTS:
                task = new TinyAssistantUITask();
                break;
            case AssistantType.UI_POPUP_ELEMENTS:
                // Pop-up tasks need a UIParameter, which only AddUITask can carry, so nothing is
                // enqueued here.
                D.error("Use AddUITask to Show Pop up");
                break;
            case AssistantType.HUD_QUEST:
            case AssistantType.HUD_ALLIANCE:
            case AssistantType.HUD_KINGDOM:
            case AssistantType.HUD_SEARCH_MONSTER:
            case AssistantType.HUD_PLAYER:
            case AssistantType.HUD_GOLD:
            case AssistantType.HUD_GROUP_QUEST:
                task = new TinyAssistantHUDTask();
                break;
            default:
                break;
        }
        if (task != null)
        {
            task.Data = data;
            _tasks.Enqueue(task);
        }
    }
    /// <summary>
    /// Any type other than UI_ELEMENTS or UI_POPUP_ELEMENTS is ignored with no task and no error.
    /// </summary>
    public void AddUITask(AssistantType type, string path, string buttonId, UIControler.UIParameter param = null)
    {
        TinyAssistantData data = new TinyAssistantData();
        TinyAssistantTask task = null;
        data.Type = type;
        data.Param1 = path;
        data.Param2 = buttonId;
        data.UIParameter = param;
        if (type == AssistantType.UI_ELEMENTS)
        {
            task = new TinyAssistantUITask();
        }
        else if (type == AssistantType.UI_POPUP_ELEMENTS)
        {
            task = new TinyAssistantPopupUITask();
        }
        if (task != null)
        {
            task.Data = data;
            _tasks.Enqueue(task);
        }
    }


    /// <summary>
    /// Call this method when move camera complete or click finish move camera button
    /// </summary>
    public void RequireFinish()
    {
        // Has an effect only when the running step is a focus-build task and the selected
        // building's mType equals its Param1; any other selection leaves the step running.
        if (_current != null)
        {
            if (_current is TinyAssistantFocusBuildTask)
            {
                if (BuildingController.mSelectedBuildingItem != null)
                {
                    if (BuildingController.mSelectedBuildingItem.mType == _current.Data.Param1)
                    {
                        _current.Finish();
                    }
                }
            }
        }
    }

    public void Reset()
    {
        // Queued tasks are disposed first so the Next call made inside _current.Finish finds an
        // empty queue. That Next then calls Finish on the same task, which returns early because
        // it is already disposed, and clears _current.
        Clear();
        if (_current != null)
        {
            _current.Finish();
            _current = null;
        }
    }

    public void Next()
    {
        // When the dequeued task finishes inside Execute (no Data or condition not met), Finish
        // calls Next again, so skipped steps are passed through recursively.
        if (_tasks.Count > 0)
        {
            _current = _tasks.Dequeue();
            _current.Execute();
        }
        else
        {
            // Called with an empty queue, this ends the current step; Finish's own call back into
            // Next then finds it disposed.
            if (_current != null)
            {
                _current.Finish();
                _current = null;
            }
        }
    }

    public void Dipose()
    {
        Clear();

        if (_current != null)
        {
            _current.Finish();
            _current = null;
        }

        if (PlayerData.inst.CityData != null)
        {
            PlayerData.inst.CityData.onCreateBuilding -= OnCreateBuilding;
            PlayerData.inst.CityData.onUpgradeBuilding -= OnUpgradeBuilding;
        }
    }
    #endregion

    #region Private Method
    /// <summary>
    /// To start talent guide
    /// </summary>
    public void StartTalentGuide()
    {
        Reset();
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        AddTask(AssistantType.HUD_PLAYER);
        AddTask(AssistantType.UI_ELEMENTS, "PlayerProfile/PlayerProfileDlg", "SkillPtsBtn");
        Next();
    }

    public void StartKillMonsterGuide()
    {
        Reset();
        UIManager.inst.CloseAllPopup();
        UIManager.inst.CloseDlg();
        AddTask(AssistantType.HUD_KINGDOM);
        AddTask(AssistantType.HUD_SEARCH_MONSTER);
        Next();
    }

    public void StartUpgradeGuide(string buildType)
    {
        Reset();
        AddTask(AssistantType.BUILDING, buildType, "id_upgrade");
        Next();
    }

    public void StartDungeonGuide()
    {
        Reset();
        AddTask(AssistantType.NPC_DIALOG, "dragon_knight_tutorial_2");
        AddTask(AssistantType.BUILDING, "dragon_knight_cave");
        Next();
    }

    /// <summary>
    /// 左侧红点有完成提示的时候走这里
    /// </summary>
    public void StartDragonFinishGuide()
    {
        Reset();
        AddTask(AssistantType.NPC_DIALOG, "dragon_knight_tutorial_1");
        AddTask(AssistantType.BUILDING, "knights_hall");
        Next();
    }
    /// <summary>
    /// 左侧红点没有完成提示的时候走这里
    /// </summary>
    public void StartDragonFinish2Guide()
    {
        Reset();
        AddTask(AssistantType.NPC_DIALOG, "dragon_knight_tutorial_1");
        Next();
    }

    public bool CanStartSpeedUp()
    {
        // Any positive stored value means the guide has already been started for this uid;
        // StartSpeedUpGuide stores 1 when it starts.
        var cnt = PlayerPrefsEx.GetIntByUid("speed_up_guide");
        if (cnt > 0)
        {
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// 采用debug筛选方式添加提示
    /// </summary>
    /// <param name="para"></param>
    /// <returns></returns>
    public bool HintTrigger(string para)
    {
        // Only text ending in "]" is parsed as a JSON array, for example
        // [{"type":"HUD_PLAYER","param":[]}].
        if (!string.IsNullOrEmpty(para)
            && para.EndsWith("]"))
        {
            List<TaskContent> tasks = JsonReader.Deserialize<List<TaskContent>>(para);
            if (tasks != null && tasks.Count > 0)
            {
                Reset();
                for (int i = 0; i < tasks.Count; i++)
                {
                    // Enum.IsDefined with a string matches member names case-sensitively, so
                    // unknown or numeric type strings are skipped.
                    if (Enum.IsDefined(typeof(AssistantType), tasks[i].type))
                    {
                        AssistantType taskType = AssistantType.None;
                        taskType = (AssistantType)Enum.Parse(typeof(AssistantType), tasks[i].type);
                        AddTask(taskType, tasks[i].param.ToArray());
                    }
                }
                // Returns true once the list is non-empty, even if no entry matched a type. Tasks
                // are only queued here; they do not run until Next is called.
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 左侧提示-关闭武将列表直接走这里
    /// </summary>
    /// <param name="buildId"></param>
    public void StartDragonFinishGuide(long buildId)
    {
        // Reset runs first, so a running guide is cleared even when the building does not match
        // and nothing new is queued.
        Reset();
        CityManager.BuildingItem building = PlayerData.inst.CityData.GetBuildingFromID(buildId);
        if (building.mType == "stronghold" && building.mLevel == 3)
        {
            AddTask(AssistantType.NPC_DIALOG, "dragon_knight_tutorial_1");
            AddTask(AssistantType.BUILDING, "knights_hall");
            Next();
        }
    }

    public bool IsRunning()
    {
        return _tasks.Count>0 || _current!=null;                    
    }

    public void StartDragonFinishGuide2()
    {
        // Proceeds only when the player has no dragon knight data; otherwise the current guide is
        // left as it is.
        DragonKnightData dragonKnightData = PlayerData.inst.dragonKnightData;
        if (dragonKnightData != null)
            return;

        Reset();
        AddTask(AssistantType.NPC_DIALOG, "dragon_knight_tutorial_1");
            AddTask(AssistantType.BUILDING, "knights_hall", "id_dragon_knight_details");
            Next();
    }

    public void StartSpeedUpGuide(long buildId)
    {
        if (CanStartSpeedUp())
        {
            // Reset runs before the checks, so an early return below still leaves the assistant
            // idle.
            Reset();
            CityManager.BuildingItem building = PlayerData.inst.CityData.GetBuildingFromID(buildId);
            if (building != null)
            {
                if (building.mBuildingJobID > 0)
                {
                    JobHandle job = JobManager.Instance.GetJob(building.mBuildingJobID);
                    if (job != null)
                    {
                        int time = CityManager.inst.GetFreeSpeedUpTime();
                        // If the job's remaining time is within the free speed-up time, the guide
                        // is skipped and the flag is not stored, so a later job can still trigger
                        // it.
                        if (job.LeftTime() <= time)
                        {
                            return;
                        }
                    }
                }
                PlayerPrefsEx.SetIntByUid("speed_up_guide", 1);
                SpeedUpPopUp.Parameter param = new SpeedUpPopUp.Parameter()
                {
                    jobId = building.mBuildingJobID,
                    speedupType = ItemBag.ItemType.building_speedup,
                    canUseSpeedupArtifact = true,
                    canUseCommonSpeedup = true
                };
                AddTask(AssistantType.NPC_DIALOG, "tutorial_speed_up");
                // buildId is passed as the third argument so AddTask parses it back into
                // ExtraData.
                AddTask(AssistantType.BUILDING, building.mType, "march_speedup", buildId.ToString());
                AddUITask(AssistantType.UI_POPUP_ELEMENTS, "SpeedUpPopup", "Use_Btn_Green_Large_1000", param);
            }
            // Runs even when the building was not found; after Reset the queue is empty and
            // _current is null, so it does nothing.
            Next();
        }
    }
    #endregion
}
