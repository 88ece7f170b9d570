/*
 * Drives the dragon knight cave: an opening effect tied to the dungeon end time, a red dot when
 * stamina (Spirit) is full, a timer bar while a dungeon raid job exists, and taps that lead into
 * the dungeon scene. InitBuilding subscribes the handlers and then runs the change and job-created
 * handlers once, so the building matches current data before any event arrives. Dispose
 * unsubscribes them.
 */
using DB;
using I2.Loc;
using UI;
using UnityEngine;

public class BuildingControllerDragonKnightCave : BuildingControllerNew
{
    public GameObject pupple;

    const string TIMER_BAR_PATH = "Prefab/City/DKMopupTimerBar";
    const string OPEN_VFX = "Prefab/VFX/fx_dragon_rider";
    /// <summary>
    /// VfxManager handle of the opening effect. 0 means no effect is playing.
    /// </summary>
    long _vfxhandle;
    /// <summary>
    /// Timer bar instance. OnJobCreated only creates one while this is empty, so there is at most
    /// one.
    /// </summary>
    GameObject _raidTimer;

    public override void InitBuilding()
    {
        base.InitBuilding();
        AddEventHandler();
        OnDragonKnightChanged(null);
        // The stored raid job id may not refer to a live raid job; OnJobCreated checks the job and
        // its event type itself.
        OnJobCreated(DragonKnightUtils.DungeonRaidJobId);
    }

    public override void Dispose()
    {
        base.Dispose();
        RemoveEventHandler();
    }

    void OnDragonKnightChanged(DragonKnightData obj)
    {
        var data = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        if (data != null)
        {
            // The effect is removed only when the dungeon end time has passed and falls on today;
            // otherwise it plays. Example: an end time later today or in the future plays the
            // effect, and one that already passed earlier today removes it.
            bool isActive = data.CurrentDungeonEndTime < NetServerTime.inst.ServerTimestamp
                && NetServerTime.inst.IsToday(data.CurrentDungeonEndTime);
            if (!isActive)
            {
                if (_vfxhandle == 0)
                {
                    _vfxhandle = VfxManager.Instance.CreateAndPlay(OPEN_VFX,transform);
                }
            }
            else
            {
                if (_vfxhandle != 0)
                {
                    VfxManager.Instance.Delete(_vfxhandle);
                    _vfxhandle = 0;
                }
            }
        }

        // The dot shows when Spirit is at or above the level's DugeonMaxStamina. Example: Spirit
        // 20 with max 20 shows it, and 19 hides it. If the level config is missing, the dot is
        // left as it was.
        var dknightinfo = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        if (dknightinfo != null)
        {
            var info = ConfigManager.inst.DB_DragonKnightLevel.GetByLevel(dknightinfo.Level);
            if (info != null)
            {
                var maxStamina = info.DugeonMaxStamina;
                var currStamina = dknightinfo.Spirit;
                if (currStamina >= maxStamina)
                {
                    pupple.SetActive(true);
                }
                else
                {
                    pupple.SetActive(false);
                }
            }
        }
    }

    void OnBuildingSelected()
    {
        EnterDragonKightCave();
    }

    void EnterDragonKightCave()
    {
        AudioManager.Instance.StopAndPlaySound("sfx_city_click_dragon_knight_cave");
        var dragonKnightData = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        // With no knight yet, this shows a toast and mounts a hint on the chamber building to
        // point the player there.
        if (dragonKnightData == null)
        {
            UIManager.inst.toast.Show(ScriptLocalization.Get("toast_dragon_knight_not_summoned_yet",true), null, 3f, true);
            var dkbuilding = CitadelSystem.inst.BuildingRoot.GetComponentInChildren<BuildingControllerDragonKnight>();
            if (null != dkbuilding)
                LinkerHub.Instance.MountHint(dkbuilding.transform);
            return;
        }
        DragonKnightUtils.ShowDungeonScene(DungeonLeaveType.None,true);
    }

    void OnDragonKnightDungeonReset(object data)
    {
        var dragonKnightData = DBManager.inst.DB_DragonKnight.GetDragonKnightData(0);
        // Toasts only if the server time confirms the dungeon end time has passed.
        if (dragonKnightData != null
            && dragonKnightData.CurrentDungeonEndTime <= NetServerTime.inst.ServerTimestamp)
        {
            UIManager.inst.toast.Show(Utils.XLAT("toast_dragon_knight_dungeon_cooldown_complete"), null, 3f, true);
        }
    }

    void OnJobCreated(long jobId)
    {
        JobHandle job = JobManager.Instance.GetJob(jobId);
        // Jobs other than raids are ignored. OnJobRemove applies the same filter.
        if (job == null || job.GetJobEvent() != JobEvent.JOB_DRAGON_KNIGHT_DUNGEON_RAID)
            return;
        if (!_raidTimer)
        {
            // The prefab is loaded, duplicated under the building, then unloaded; the duplicate
            // remains. Only the first DKMopupTimerBar found is given the job.
            _raidTimer = AssetManager.Instance.Load(TIMER_BAR_PATH) as GameObject;
            _raidTimer = Utils.DuplicateGOB(_raidTimer, transform, true);

            AssetManager.Instance.UnLoadAsset(TIMER_BAR_PATH);
            DKMopupTimerBar[] bars = _raidTimer.GetComponentsInChildren<DKMopupTimerBar>(true);
            if (bars.Length > 0)
            {
                bars[0].SetJob(job);
            }
        }
    }

    void OnJobRemove(long jobId)
    {
        JobHandle job = JobManager.Instance.GetJob(jobId);
        if (job == null || job.GetJobEvent() != JobEvent.JOB_DRAGON_KNIGHT_DUNGEON_RAID)
            return;

        if (_raidTimer)
        {
            GameObject.Destroy(_raidTimer);
            _raidTimer = null;
        }
    }

    void AddEventHandler()
    {
        DBManager.inst.DB_DragonKnight.onDataChanged += OnDragonKnightChanged;
        JobManager.Instance.OnJobCreated += OnJobCreated;
        JobManager.Instance.OnJobRemove += OnJobRemove;
        onBuildingSelected += OnBuildingSelected;
        MessageHub.inst.GetPortByAction("dragon_knight_dungeon_time_out").AddEvent(OnDragonKnightDungeonReset);
    }

    void RemoveEventHandler()
    {
        // The database listener is removed only if DBManager is still initialized.
        if (DBManager.inst.Initialized)
        {
            DBManager.inst.DB_DragonKnight.onDataChanged -= OnDragonKnightChanged;
        }
        JobManager.Instance.OnJobCreated -= OnJobCreated;
        JobManager.Instance.OnJobRemove -= OnJobRemove;
        onBuildingSelected -= OnBuildingSelected;
        MessageHub.inst.GetPortByAction("dragon_knight_dungeon_time_out").RemoveEvent(OnDragonKnightDungeonReset);
    }
}
