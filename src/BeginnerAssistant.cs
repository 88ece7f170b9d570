/*
 * Tracks a timed hero-aid reward and stages a fake incoming monster march, with a matching
 * watch-tower alert, in the local march and watch-tower stores. Initialize loads the reward's end
 * time and hero id from the server. It then stages a march for any JOB_FAKE_MARCH job that already
 * exists and subscribes to job creation and removal, so later jobs stage or clear the march.
 * CanShowBeginnerReinforce and CanClaimBeginnerReinforce are derived from the remaining time and
 * the hero id, and a successful claim clears the hero id locally. Dispose unsubscribes and sets a
 * flag that makes late server replies return without changing state. FAKE_MARCH_ID ties together
 * the staged march, its watch-tower key and ToViewMarch, so every fake-data method works on the id
 * that was taken last.
 */
using System;
using System.Collections;
using DB;
using UI;
using UnityEngine;
using Random = UnityEngine.Random;

public class BeginnerAssistant
{
    private static BeginnerAssistant _instance;

    public static BeginnerAssistant Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BeginnerAssistant();
            }

            return _instance;
        }
    }

    private bool _isDestroy = false;
    /// <summary>
    /// This is read from the server clock when the singleton is built, so the remaining time starts
    /// at zero and then falls below zero until a server reply sets a real end time.
    /// </summary>
    private long _endTime = NetServerTime.inst.ServerTimestamp;

    /// <summary>
    /// The value is positive while the reward timer runs and zero or below once it has ended; for
    /// example, an end of 1000 read at server time 940 gives 60.
    /// </summary>
    public long BeginnerReinforceRemainTime
    {
        get
        {
            return _endTime - NetServerTime.inst.ServerTimestamp;
        }
    }

    /// <summary>
    /// This is filled from the server's hero_id. An empty value means there is no hero to show or
    /// claim.
    /// </summary>
    private string _heroId = string.Empty;

    /// <summary>
    /// The destroyed flag is reset first so that replies to the load below are accepted again after
    /// an earlier Dispose.
    /// </summary>
    public void Initialize()
    {
        _isDestroy = false;
        LoadData();
        CheckJob();
        AddEventHandler();
    }
    #region job model

    /// <summary>
    /// 检查行军任务  已经存在的数据
    /// </summary>
    private void CheckJob()
    {
        // This picks up a fake-march job that existed before the handlers were attached, using the
        // job's own start and end times.
        JobHandle job = JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_FAKE_MARCH);
        if (job != null)
        {
            CreateFakeMarchData(job.StartTime(), job.EndTime());
        }
    }

    /// <summary>
    /// create new jobHandleF 
    /// </summary>
    private void AddEventHandler()
    {
        JobManager.Instance.OnJobCreated += OnJobCreate;
        JobManager.Instance.OnJobRemove += OnJobRemove;
    }

    private void RemoveEventHandler()
    {
        JobManager.Instance.OnJobCreated -= OnJobCreate;
        JobManager.Instance.OnJobRemove -= OnJobRemove;
    }


    #endregion


    /// <summary>
    /// This clears the staged march and watch-tower entry, then stages them again from the current
    /// fake-march job if there is one.
    /// </summary>
    public void Reset()
    {
        ClearFakeData();
        CheckJob();
    }

    public void Dispose()
    {
        // Once this flag is set, OnLoadDataCallback and OnClaimHandler ignore any reply that
        // arrives afterwards.
        _isDestroy = true;
        // With the end time at zero the remaining time is negative, and the hero id is cleared as
        // well, so outside debug test mode neither CanShowBeginnerReinforce nor
        // CanClaimBeginnerReinforce holds afterwards.
        _endTime = 0;
        _heroId = string.Empty;
        RemoveEventHandler();
    }

    public void LoadData()
    {
        RequestManager.inst.SendLoader("Quest:getAidedHero", null, OnLoadDataCallback, true, false);
    }

    private void OnLoadDataCallback(bool success, object payload)
    {
        if (_isDestroy)
        {
            return;
        }
        if (success)
        {
            Hashtable result = payload as Hashtable;
            if (result != null)
            {
                long time_end = 0;
                if (result.ContainsKey("time_end") && result["time_end"] != null)
                {
                    DatabaseTools.UpdateData(result, "time_end", ref time_end);

                }

                if (result.ContainsKey("hero_id") && result["hero_id"] != null)
                {
                    // The value is written straight into _heroId. A missing or null key keeps the
                    // current id.
                    DatabaseTools.UpdateData(result, "hero_id", ref _heroId);
                }

                // A missing or zero time_end leaves the previous end time in place.
                if (time_end > 0)
                {
                    _endTime = time_end;
                }
            }
        }
    }

    /// <summary>
    /// 是否可以显示帮武将入口
    /// </summary>
    /// <returns></returns>
    public bool CanShowBeginnerReinforce()
    {
        // The entry is visible while the timer runs or once a hero id resolves. For example, 60
        // left with no id is shown, -5 left with an id is shown, and -5 left with no id is hidden.
        return BeginnerReinforceRemainTime > 0 || !string.IsNullOrEmpty(GetParliamentHeroInfoId());
    }

    /// <summary>
    /// 是否可以领取帮武将
    /// </summary>
    /// <returns></returns>
    public bool CanClaimBeginnerReinforce()
    {
        // The reward is claimable only after the timer has ended and while a hero id resolves.
        // During the countdown the entry shows but the reward cannot be claimed.
        return BeginnerReinforceRemainTime <= 0 && !string.IsNullOrEmpty(GetParliamentHeroInfoId());
    }

    public void ClaimBeginnerReinforce()
    {
        // The reply is handled by OnClaimHandler, which clears the hero id on success.
        RequestManager.inst.SendRequest("Quest:claimAidedHero", null, OnClaimHandler, true);
    }

    private void OnClaimHandler(bool success, object payload)
    {
        if (_isDestroy)
        {
            return;
        }
        if (success)
        {
            //领取完毕之后，帮武将不能出现  需要本地过滤  因为被动的同步服务器数据时间不定
            _heroId = string.Empty;
        }
    }

    private string GetParliamentHeroInfoId() {
        // In debug test mode a fixed config id is returned, so the entry shows regardless of
        // server data.
        if (Utils.isDebugTest) {
            return "parliament_hero_03_02";
        }
        // A hero id counts only while a current quest group exists and the id is found in the
        // parliament hero config. Otherwise the empty string is returned, which every caller reads
        // as no hero.
        QuestGroupInfo info = DB.DBManager.inst.DB_Quest.CurrentQuestGroup;
        string parliamentHeroInfoId = string.Empty;
        if (info != null)
        {
            ParliamentHeroInfo data = ConfigManager.inst.DB_ParliamentHero.Get(_heroId);
            if (data != null)
            {
                parliamentHeroInfoId = _heroId;
            }
        }

        return parliamentHeroInfoId;
    }

    /// <summary>
    /// 打开赠予弹窗
    /// </summary>
    /// <param name="heroTemplateId"></param>
    public void ShowBeginnerReinforceDetail(long heroTemplateId)
    {
        UIManager.inst.OpenPopup("ParliamentHero/HeroBookDetailPopup", new HeroBookDetailPopup.Parameter()
        {
            UserId = PlayerData.inst.uid,
            HeroTemplateId = heroTemplateId,
        });
    }

    public void OpenBeginnerReinforce()
    {
        // Nothing opens when no hero id resolves. The popup receives the resolved id as its
        // parameter.
        string parliamentHeroInfoId = GetParliamentHeroInfoId();
        if (!string.IsNullOrEmpty(parliamentHeroInfoId))
        {
            UIManager.inst.OpenPopup("SecondDaysHeroPopup",
                new BeginnerReinforcePopup.Parameter()
                {
                    parliamentHeroInfoId = parliamentHeroInfoId
                });
        }
    }

    #region create fake date
    /// <summary>
    /// 行军ID
    /// </summary>
    public static long FAKE_MARCH_ID = 999999;

    /// <summary>
    /// 警戒塔ID
    /// </summary>
    public static long FAKE_WATCH_TOWER_ID = 999999;

    /// <summary>
    /// remove jobHandel 
    /// cancel  创建假数据
    /// </summary>
    /// <param name="jobId"></param>
    private void OnJobRemove(long jobId)
    {
        // Only the removal of a fake-march job clears the staged data; other job removals are
        // ignored.
        JobHandle handler = JobManager.Instance.GetJob(jobId);
        if (handler != null && handler.GetJobEvent() == JobEvent.JOB_FAKE_MARCH)
        {
            ClearFakeData();
        }
    }

    private void ResetMarchId()
    {
        // Runs each time CreateFakeMarchData stages a march, so ClearFakeData only reaches entries
        // stored under the most recent id.
        FAKE_MARCH_ID = NetServerTime.inst.ServerTimestamp;
        FAKE_WATCH_TOWER_ID = NetServerTime.inst.ServerTimestamp;
    }

    /// <summary>
    /// 更新行军数据  如果行军数据调用服务器回调时 去更新数据 因为返回的坐标不正确
    /// </summary>
    public void UpdateFakeMarchData()
    {
        // Only a march that is already staged has its start point rewritten, using the same wonder
        // location that CreateFakeMarchData uses.
        if (DBManager.inst.DB_March.Get(FAKE_MARCH_ID) != null)
        {
            ArrayList datas = new ArrayList();
            Hashtable table = new Hashtable();
            table.Add("march_id", FAKE_MARCH_ID);
            table.Add("rally_id", 0);
            table.Add("start_x", WonderUtils.GetWonderLocation().X);
            table.Add("start_y", WonderUtils.GetWonderLocation().Y);
            datas.Add(table);
            DBManager.inst.DB_March.UpdateDatas(datas, NetServerTime.inst.ServerTimestamp);
        }
    }

    /// <summary>
    /// 清除假数据
    /// </summary>
    public void ClearFakeData()
    {
        // The march is first marked done and the watch-tower entry is removed under the same key
        // format that CreateWatchTowner builds. Only after that is the march row itself removed.
        ArrayList data = new ArrayList();
        Hashtable march = new Hashtable();
        march.Add("march_id", FAKE_MARCH_ID);
        march.Add("rally_id", 0);
        march.Add("state", MarchData.MarchState.done.ToString());
        data.Add(march);
        DBManager.inst.DB_March.UpdateDatas(data, NetServerTime.inst.ServerTimestamp);

        //下面代码为清理警戒塔数据
        Hashtable watch = new Hashtable();
        //id key	world_id":"uid":"march_id (march_id = delay)
        string key = PlayerData.inst.userData.world_id + ":" + PlayerData.inst.uid + ":" + FAKE_MARCH_ID;
        string delay = "1211";
        watch.Add(key, delay);
        watch.Add("uid", PlayerData.inst.uid);
        // A fresh list is used for the watch-tower removal. That same list is then emptied and
        // refilled with the march table for the final removal.
        data = new ArrayList();
        data.Add(watch);
        DBManager.inst.DB_WatchTower.RemoveDatas(data, NetServerTime.inst.ServerTimestamp);

        //清理行军
        data.Clear();
        data.Add(march);
        DBManager.inst.DB_March.RemoveDatas(data, NetServerTime.inst.ServerTimestamp);
    }

    /// <summary>
    /// 调用job create时 调用
    /// </summary>
    /// <param name="jobId"></param>
    private void OnJobCreate(long jobId)
    {
        // This mirrors OnJobRemove: a newly created fake-march job stages its march from the job's
        // times.
        JobHandle handler = JobManager.Instance.GetJob(jobId);
        if (handler != null && handler.GetJobEvent() == JobEvent.JOB_FAKE_MARCH)
        {
            CreateFakeMarchData(handler.StartTime(), handler.EndTime());
        }
    }

    /// <summary>
    /// 创建警戒塔数据
    /// </summary>
    private void CreateWatchTowner(int delay = 0)
    {
        //id key	world_id":"uid":"march_id (march_id = delay)
        Hashtable data = new Hashtable();
        // The key joins the world id, the uid and the current march id with colons, matching the
        // key that ClearFakeData removes.
        string key = PlayerData.inst.userData.world_id + ":" + PlayerData.inst.uid + ":" + FAKE_MARCH_ID;
        // The delay is appended as text, so a delay of 110 gives "1211110".
        string value = "1211" + delay;
        data.Add(key, value);
        data.Add("uid", PlayerData.inst.uid);

        ArrayList list = new ArrayList();
        list.Add(data);
        DBManager.inst.DB_WatchTower.UpdateDatas(list, NetServerTime.inst.ServerTimestamp);
    }

    /// <summary>
    /// 获取总时间
    /// </summary>
    private int GetDelayTime()
    {
        // This fallback is used when the enemy_invade_alert_dountdown config entry is missing.
        int value = 1890;
        GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("enemy_invade_alert_dountdown");
        if (info != null)
        {
            value = info.ValueInt;
        }
        return value;
    }

    /// <summary>
    /// 点击跳转查看行军
    /// </summary>
    public void ToViewMarch()
    {
        // Only the march id is set on the link target.
        LPTroop wonderTroop = new LPTroop();
        wonderTroop.marchId = FAKE_MARCH_ID;
        LinkerHub.Instance.LHGotoTroop(wonderTroop);
    }

    /// <summary>
    /// 创建假数据
    /// </summary>
    public void CreateFakeMarchData(long startTime, long endTime)
    {
        // The existence check runs against the current id; a fresh id is taken only for a new march.
        if (DBManager.inst.DB_March.Get(FAKE_MARCH_ID) != null)
        {
            return;
        }
        ResetMarchId();
        long id = FAKE_MARCH_ID;
        GameConfigInfo configSetting = ConfigManager.inst.DB_GameConfig.GetData("enemy_invade_troops_march_time");
        // When the march-time config exists, it replaces the passed end time with start plus that
        // duration. For example, start 5000 with a duration of 3000 gives an end of 8000.
        if (configSetting != null)
        {
            endTime = startTime + configSetting.ValueLong;
        }
        int delay = GetDelayTime();
        // The alert is placed the configured countdown before arrival. For example, end 8000 with
        // 1890 gives 6110; at server time 6000 the delay becomes 110, and once the server time is
        // past 6110 the delay is forced to 9.
        int alertTime = (int)endTime - delay;

        delay = alertTime - NetServerTime.inst.ServerTimestamp;
        if (delay < 0)
        {
            delay = 9;
        }
        Hashtable data = new Hashtable();
        Hashtable troops = new Hashtable();
        float slowestSpeed = float.MaxValue;
        // Up to four troop slots are read from config keys suffixed 1 to 4. Each unit found in the
        // unit statistics lowers the speed to the slowest unit, even when its count is zero. A
        // slot enters troops only with a non-empty id and a positive count. If no unit is found,
        // the speed stays float.MaxValue, and Hashtable.Add throws if two slots name the same
        // unit.
        for (int i = 1; i < 5; ++i)
        {
            configSetting = ConfigManager.inst.DB_GameConfig.GetData("enemy_invade_troops_id_" + i);
            if (configSetting != null)
            {
                string unitStaticsId = configSetting.ValueString;
                configSetting = ConfigManager.inst.DB_GameConfig.GetData("enemy_invade_troops_value_" + i);
                Unit_StatisticsInfo statisticsInfo = ConfigManager.inst.DB_Unit_Statistics.GetData(unitStaticsId);
                if (statisticsInfo != null)
                {
                    slowestSpeed = Mathf.Min(statisticsInfo.Speed, slowestSpeed);
                    int number = 0;
                    if (configSetting != null)
                    {
                        number = configSetting.ValueInt;
                    }

                    if (!string.IsNullOrEmpty(unitStaticsId) && number > 0)
                    {
                        troops.Add(unitStaticsId, number);
                    }
                }
            }
        }
        data.Add("march_id", id);
        data.Add("rally_id", 0);
        data.Add("state", MarchData.MarchState.marching.ToString());
        data.Add("type", MarchData.MarchType.monster_attack.ToString());
        data.Add("speed", slowestSpeed);
        // uid and city_id are zero while the opp_ fields hold the player's own uid, city and
        // alliance. The march is therefore stored as an attack by no player, aimed at this city,
        // starting from the wonder location.
        data.Add("uid", 0);
        data.Add("city_id", 0);
        data.Add("opp_uid", PlayerData.inst.uid);
        data.Add("opp_city_id", PlayerData.inst.cityId);
        data.Add("opp_alliance_id", PlayerData.inst.allianceId);
        data.Add("world_id", PlayerData.inst.CityData.Location.K);
        data.Add("start_x", WonderUtils.GetWonderLocation().X);
        data.Add("start_y", WonderUtils.GetWonderLocation().Y);
        data.Add("end_x", PlayerData.inst.CityData.Location.X);
        data.Add("end_y", PlayerData.inst.CityData.Location.Y);
        data.Add("start_time", startTime);
        data.Add("end_time", endTime);
        data.Add("troops", troops);

        ArrayList list = new ArrayList();
        list.Add(data);
        // The march row is written before the watch-tower entry, which receives the alert delay
        // computed above.
        DBManager.inst.DB_March.UpdateDatas(list, NetServerTime.inst.ServerTimestamp);
        CreateWatchTowner(delay);
    }
    #endregion
}
