/// <summary>
/// Builds the quest half of the activity: a points bar with chest markers, a row of day tabs,
/// category tabs for the chosen day, and the task list for the chosen category. Init reads the
/// activity from data and loads the final and normal chests for its group, stopping if either is
/// missing. It then sets up four object pools and calls InitUI, which places the chests, builds the
/// day tabs and clicks one. The day handler builds the category tabs through SetupTasks and clicks
/// one of them, and the category handler fills the tasks. Each pooled item is tracked in a cache
/// list and returned by its Clear method; Dispose clears all four.
/// </summary>
public class ActivitySevenDayForWarPanel : ComponentRenderBase {
    [UnityEngine.SerializeField]
    private UISlider _slider;
    [UnityEngine.SerializeField]
    private UILabel _myPointLbl;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _chestParent;
    [UnityEngine.SerializeField]
    private ActivitySevenDayChestSlot _chestSlot;
    [UnityEngine.SerializeField]
    private ActivitySevenDayChestSlot _finalChestSlot;
    [UnityEngine.SerializeField]
    private UITable _tabContainer;
    [UnityEngine.SerializeField]
    private ActivitySevenDayCategoryOfType _tabTemplate;
    [UnityEngine.SerializeField]
    private UITable _taskContainer;
    [UnityEngine.SerializeField]
    private UIScrollView _taskScrollView;
    [UnityEngine.SerializeField]
    private ActivitySevenDayTaskItem _taskTemplate;
    [UnityEngine.SerializeField]
    private UITable _dayContainer;
    [UnityEngine.SerializeField]
    private ActivitySevenDayCategoryOfDay _dayCategoryOfTemplate;
    [UnityEngine.SerializeField]
    private UILabel _leftTime;
    /// <summary>
    /// Local-space length of the bar; chest x positions and the point label's x are measured along
    /// it from 0.
    /// </summary>
    private const float LENGTH = 1634f;
    private ActivitySevenDayPayload.ActivityInfo _activityInfo;
    private ConfigActivitySevenDayQuestChestInfo _finalChestConfig;
    private System.Collections.Generic.List<ConfigActivitySevenDayQuestChestInfo> _chestList;
    /// <summary>
    /// Remembered across day changes, so SetupTasks reselects the same tab id when the new day also
    /// has it.
    /// </summary>
    private ConfigActivitySevenDayQuestTabInfo _selectTabInfo;
    private readonly GameObjectPool _chestPool = new GameObjectPool();
    private readonly System.Collections.Generic.List<ActivitySevenDayChestSlot> _chestCache = new System.Collections.Generic.List<ActivitySevenDayChestSlot>();
    private readonly GameObjectPool _categoryPool = new GameObjectPool();
    private readonly System.Collections.Generic.List<ActivitySevenDayCategoryOfType> _categoryCache = new System.Collections.Generic.List<ActivitySevenDayCategoryOfType>();
    private readonly GameObjectPool _dayPool = new GameObjectPool();
    private readonly System.Collections.Generic.List<ActivitySevenDayCategoryOfDay> _dayCache = new System.Collections.Generic.List<ActivitySevenDayCategoryOfDay>();
    private readonly GameObjectPool _taskPool = new GameObjectPool();
    private readonly System.Collections.Generic.List<ActivitySevenDayTaskItem> _taskCache = new System.Collections.Generic.List<ActivitySevenDayTaskItem>();
    /// <summary>
    /// Days are 1-based; -1 until a day tab is clicked, which tells InitUI to pick a day itself
    /// rather than restore one.
    /// </summary>
    private long _selectDayIndex = -1L;
    public override void Init() {
        base.Init();
        _activityInfo = data as ActivitySevenDayPayload.ActivityInfo;
        if (_activityInfo == null) {
            return;
        }
        _finalChestConfig = ConfigManager.inst.DB_ActivitySevenDayQuestChest.GetFinalChest(_activityInfo.groupId);
        if (_finalChestConfig == null) {
            return;
        }
        _chestList = ConfigManager.inst.DB_ActivitySevenDayQuestChest.GetNormalChestList(_activityInfo.groupId);
        if (_chestList == null) {
            return;
        }
        _chestPool.Initialize(_chestSlot.gameObject, _chestParent);
        _categoryPool.Initialize(_tabTemplate.gameObject, _tabContainer.gameObject);
        _dayPool.Initialize(_dayCategoryOfTemplate.gameObject, _dayContainer.gameObject);
        _taskPool.Initialize(_taskTemplate.gameObject, _taskContainer.gameObject);
        _taskTemplate.gameObject.SetActive(false);
        InitUI();
    }
    public override void Dispose() {
        base.Dispose();
        ClearCategoryCache();
        ClearChestCache();
        ClearDayCache();
        ClearTasksCache();
        _chestPool.Clear();
        _categoryPool.Clear();
        _dayPool.Clear();
        _taskPool.Clear();
    }
    /// <summary>
    /// Refreshes badges on the tabs already built, without rebuilding anything.
    /// </summary>
    public void UpdateRedPoints() {
        foreach (ActivitySevenDayCategoryOfDay day in _dayCache) {
            int count = ActivitySevenDayPayload.Instance.GetTotalRedPointsByDay(day.ActivityId, day.GroupId, day.DayIndex);
            day.SetNofity(count);
        }
        foreach (ActivitySevenDayCategoryOfType category in _categoryCache) {
            int count = ActivitySevenDayPayload.Instance.GetTotalRedPointsByCategory(category.ActivityId, category.DayIndex, category.TabId);
            category.SetNofity(count);
        }
    }
    /// <summary>
    /// The bar is split into equal segments between thresholds 0, each normal chest's requirement,
    /// and maxPoints. Example: chests at 100 and 300 with max 600 give 3 segments; 200 points fills
    /// segment one (1/3) plus half of segment two ((200-100)/(300-100) = 0.5, adding 1/6), so the
    /// result is 0.5.
    /// </summary>
    private float GetPointsPercent(long myPoints, long maxPoints) {
        // Reaching max fills the bar and zero or less empties it, so the loop below only runs for
        // 0 < myPoints < maxPoints.
        if (myPoints >= maxPoints) {
            return 1f;
        }
        if (myPoints <= 0L) {
            return 0f;
        }
        // Thresholds follow list order, so the segments assume the chests are listed in ascending
        // requirement order.
        int segmentCount = _chestList.Count + 1;
        long[] thresholds = new long[segmentCount + 1];
        thresholds[0] = 0L;
        for (int i = 0; i < _chestList.Count; i++) {
            thresholds[i + 1] = _chestList[i].ActivityPointReq;
        }
        thresholds[segmentCount] = maxPoints;
        float percent = 0f;
        for (int i = 0; i < segmentCount; i++) {
            long lower = thresholds[i];
            long upper = thresholds[i + 1];
            if (myPoints >= upper) {
                percent += 1f / segmentCount;
            } else {
                float part = (float)(myPoints - lower) / (float)(upper - lower);
                percent += part / segmentCount;
                break;
            }
        }
        return percent;
    }
    private void InitUI() {
        long myPoints = ActivitySevenDayPayload.Instance.GetMyPoints(_activityInfo.activityId);
        // Kept at 1 or more so a zero or negative final requirement still gives a positive bound.
        long maxPoints = System.Math.Max(1L, _finalChestConfig.ActivityPointReq);
        float percent = GetPointsPercent(myPoints, maxPoints);
        _slider.value = percent;
        _myPointLbl.text = myPoints.ToString();
        UnityEngine.Vector3 labelPosition = _myPointLbl.transform.localPosition;
        // The label follows the fill end, clamped between 50 and LENGTH; a percent of 0.5 places
        // it at 817.
        labelPosition.x = UnityEngine.Mathf.Clamp(percent * LENGTH, 50f, LENGTH);
        _myPointLbl.transform.localPosition = labelPosition;
        ClearChestCache();
        // Chests are numbered 1..count so AddChest can space them evenly.
        for (int i = 0, count = _chestList.Count; i < count; i++) {
            ActivitySevenDayChestSlot chest = AddChest(_chestList[i], i + 1, count);
            chest.gameObject.SetActive(true);
            _chestCache.Add(chest);
        }
        // The final chest uses a fixed slot rather than the pool.
        ActivitySevenDayChestData finalChestData = new ActivitySevenDayChestData {
            activityInfo = _activityInfo,
            chestConfig = _finalChestConfig
        };
        _finalChestSlot.FeedData(finalChestData);
        _finalChestSlot.gameObject.SetActive(true);
        ClearDayCache();
        int firstNotifyDay = -1;
        long activityId = _activityInfo.activityId;
        long groupId = _activityInfo.groupId;
        int currentDay = (int)ActivitySevenDayPayload.Instance.GetDayIndex(_activityInfo.activityId);
        // Day tabs run from 1 to activityDays; firstNotifyDay records the earliest day, up to
        // today, that has a badge.
        for (int day = 1; day <= _activityInfo.activityDays; day++) {
            ActivitySevenDayCategoryOfDay dayInfo = AddDayInfo(day);
            dayInfo.gameObject.SetActive(true);
            _dayCache.Add(dayInfo);
            bool hasNotify = ActivitySevenDayPayload.Instance.GetTotalRedPointsByDay(activityId, groupId, day) > 0;
            if (hasNotify && firstNotifyDay < 0 && day <= currentDay) {
                firstNotifyDay = day;
            }
        }
        _dayContainer.Reposition();
        // On the first build this clicks the earliest badged day up to today, otherwise today
        // clamped into range (today 9 of 7 days selects day 7, today 0 selects day 1). Later
        // builds restore the previously selected day.
        if (_selectDayIndex < 0L) {
            if (firstNotifyDay > 0) {
                _dayCache[firstNotifyDay - 1].OnCategoryClick();
            } else {
                currentDay = UnityEngine.Mathf.Clamp(currentDay, 1, (int)_activityInfo.activityDays);
                _dayCache[currentDay - 1].OnCategoryClick();
            }
        } else {
            int selected = (int)_selectDayIndex - 1;
            _dayCache[selected].ResetAllCategory();
            _dayCache[selected].OnCategoryClick();
        }
        UpdateTimer();
    }
    /// <summary>
    /// Called each second by the dialog while this page is current.
    /// </summary>
    public void OnTick() {
        UpdateTimer();
    }
    /// <summary>
    /// Shows the formatted remaining mission time, or the closed text once no time is left.
    /// </summary>
    private void UpdateTimer() {
        long leftSeconds = _activityInfo.LeftMissionEndSeconds();
        if (leftSeconds > 0L) {
            _leftTime.text = Utils.XLAT("event_seven_days_mission_time_remaining_status", new object[] { 0, Utils.FormatTime(leftSeconds, true, false, true) });
        } else {
            _leftTime.text = Utils.XLAT("event_seven_days_mission_close");
        }
    }
    /// <summary>
    /// Chest slots and task items are disposed before release; day and category tabs are only
    /// released.
    /// </summary>
    private void ClearChestCache() {
        foreach (ActivitySevenDayChestSlot chest in _chestCache) {
            chest.Dispose();
            _chestPool.Release(chest.gameObject);
        }
        _chestCache.Clear();
    }
    /// <summary>
    /// Chest n of size goes at LENGTH * n / (size + 1), so with 3 chests chest 2 sits at 1634 * 2 /
    /// 4 = 817. Chest n ends segment n of GetPointsPercent's size + 1 equal segments, so markers
    /// line up with the fill.
    /// </summary>
    private ActivitySevenDayChestSlot AddChest(ConfigActivitySevenDayQuestChestInfo chestConfig, int n, int size) {
        UnityEngine.GameObject go = _chestPool.AddChild(_chestParent);
        // Created inactive; the caller activates it after adding it to the cache.
        go.SetActive(false);
        float ratio = UnityEngine.Mathf.Clamp01((float)n / (float)(size + 1));
        UnityEngine.Vector3 position = go.transform.localPosition;
        position.x = LENGTH * ratio;
        go.transform.localPosition = position;
        ActivitySevenDayChestSlot chest = go.GetComponent<ActivitySevenDayChestSlot>();
        ActivitySevenDayChestData chestData = new ActivitySevenDayChestData {
            activityInfo = _activityInfo,
            chestConfig = chestConfig
        };
        chest.FeedData(chestData);
        return chest;
    }
    private ActivitySevenDayCategoryOfDay AddDayInfo(long dayIndex) {
        UnityEngine.GameObject go = _dayPool.AddChild(_dayContainer.gameObject);
        go.SetActive(false);
        ActivitySevenDayCategoryOfDay dayInfo = go.GetComponent<ActivitySevenDayCategoryOfDay>();
        dayInfo.SetData(dayIndex, Utils.XLAT("event_seven_days_num", new object[] { 0, dayIndex }), false);
        dayInfo.OnCategoryClicked = OnDaySelected;
        // The "new" mark shows only on today's tab until that tab has been clicked, which
        // OnDaySelected records.
        long currentDay = ActivitySevenDayPayload.Instance.GetDayIndex(_activityInfo.activityId);
        bool clicked = ActivitySevenDayPayload.Instance.IsDayTabClicked(_activityInfo.activityId, dayIndex);
        dayInfo.SetNew(currentDay == dayIndex && !clicked);
        dayInfo.SetActiveTime(_activityInfo.ActiveSeconds(dayIndex));
        dayInfo.ActivityId = _activityInfo.activityId;
        dayInfo.GroupId = _activityInfo.groupId;
        dayInfo.DayIndex = dayIndex;
        dayInfo.SetNofity(ActivitySevenDayPayload.Instance.GetTotalRedPointsByDay(dayInfo.ActivityId, dayInfo.GroupId, dayInfo.DayIndex));
        return dayInfo;
    }
    private void ClearDayCache() {
        foreach (ActivitySevenDayCategoryOfDay dayInfo in _dayCache) {
            _dayPool.Release(dayInfo.gameObject);
        }
        _dayCache.Clear();
    }
    private ActivitySevenDayTaskItem AddTaskItem(ActivitySevenDayQuestMainInfo questInfo, long activityId, long dayIndex) {
        UnityEngine.GameObject go = _taskPool.AddChild(_taskContainer.gameObject);
        go.SetActive(false);
        ActivitySevenDayTaskItem item = go.GetComponent<ActivitySevenDayTaskItem>();
        ActivitySevenDayTaskData taskData = new ActivitySevenDayTaskData {
            activityId = activityId,
            dayIndex = dayIndex,
            questInfo = questInfo,
            isInMissionTime = _activityInfo.LeftMissionEndSeconds() > 0L
        };
        item.FeedData(taskData);
        return item;
    }
    private void ClearTasksCache() {
        foreach (ActivitySevenDayTaskItem item in _taskCache) {
            item.Dispose();
            _taskPool.Release(item.gameObject);
        }
        _taskCache.Clear();
    }
    private ActivitySevenDayCategoryOfType AddCategoryInfo(ConfigActivitySevenDayQuestTabInfo tabInfo) {
        UnityEngine.GameObject go = _categoryPool.AddChild(_tabContainer.gameObject);
        go.SetActive(false);
        ActivitySevenDayCategoryOfType category = go.GetComponent<ActivitySevenDayCategoryOfType>();
        category.SetData(tabInfo, tabInfo.Description, false);
        category.OnCategoryClicked = OnCategorySelected;
        category.ActivityId = _activityInfo.activityId;
        // Takes the currently selected day, so tabs must be built after _selectDayIndex is set.
        category.DayIndex = _selectDayIndex;
        category.TabId = tabInfo.internalId;
        int count = ActivitySevenDayPayload.Instance.GetTotalRedPointsByCategory(category.ActivityId, category.DayIndex, category.TabId);
        category.SetNofity(count);
        return category;
    }
    private void ClearCategoryCache() {
        foreach (ActivitySevenDayCategoryOfType category in _categoryCache) {
            _categoryPool.Release(category.gameObject);
        }
        _categoryCache.Clear();
    }
    /// <summary>
    /// selectId must be a boxed long day index; any other type throws InvalidCastException.
    /// </summary>
    private void OnDaySelected(object selectId) {
        _selectDayIndex = (long)selectId;
        ActivitySevenDayPayload.Instance.RecordDayTabClicked(_activityInfo.activityId, _selectDayIndex);
        SetupTasks();
    }
    /// <summary>
    /// Rebuilds the category tabs, then clicks the one matching the remembered tab id, or the
    /// first. With no tabs for the day, the task list is just emptied.
    /// </summary>
    private void SetupTasks() {
        System.Collections.Generic.List<ConfigActivitySevenDayQuestTabInfo> tabs = ConfigManager.inst.DB_ActivitySevenDayQuestTab.GetTabs(_activityInfo.groupId, _selectDayIndex);
        int selectedIndex = 0;
        ClearCategoryCache();
        for (int i = 0; i < tabs.Count; i++) {
            ConfigActivitySevenDayQuestTabInfo tabInfo = tabs[i];
            ActivitySevenDayCategoryOfType category = AddCategoryInfo(tabInfo);
            category.gameObject.SetActive(true);
            _categoryCache.Add(category);
            if (_selectTabInfo != null && tabInfo.internalId == _selectTabInfo.internalId) {
                selectedIndex = i;
            }
        }
        _tabContainer.Reposition();
        if (_categoryCache.Count > 0) {
            _categoryCache[selectedIndex].ResetAllCategory();
            _categoryCache[selectedIndex].OnCategoryClick();
        } else {
            ClearTasksCache();
        }
    }
    private void OnCategorySelected(object data) {
        ConfigActivitySevenDayQuestTabInfo tabInfo = data as ConfigActivitySevenDayQuestTabInfo;
        // The remembered tab is replaced only when the clicked tab's id differs.
        if (_selectTabInfo == null || _selectTabInfo.internalId != tabInfo.internalId) {
            _selectTabInfo = tabInfo;
        }
        if (_selectTabInfo == null) {
            return;
        }
        // Three passes order the list as Completed quests, then status 0, then status 2; quests
        // with no stored record, or with any other status, are left out.
        System.Collections.Generic.List<ActivitySevenDayQuestMainInfo> quests = ConfigManager.inst.DB_ActivitySevenDayQuestMain.GetQuestsByTab(_selectTabInfo.internalId);
        ClearTasksCache();
        long activityId = _activityInfo.activityId;
        foreach (ActivitySevenDayQuestMainInfo quest in quests) {
            ActivitySevenDayQuestData questData = DB.DBManager.inst.DB_ActivitySevenDayQuest.Get(activityId, quest.internalId, _selectDayIndex);
            if (questData != null && questData.Status == (long)ActivitySevenDayQuestStatus.Completed) {
                ActivitySevenDayTaskItem item = AddTaskItem(quest, _activityInfo.activityId, _selectDayIndex);
                item.gameObject.SetActive(true);
                _taskCache.Add(item);
            }
        }
        foreach (ActivitySevenDayQuestMainInfo quest in quests) {
            ActivitySevenDayQuestData questData = DB.DBManager.inst.DB_ActivitySevenDayQuest.Get(activityId, quest.internalId, _selectDayIndex);
            if (questData != null && questData.Status == 0L) {
                ActivitySevenDayTaskItem item = AddTaskItem(quest, _activityInfo.activityId, _selectDayIndex);
                item.gameObject.SetActive(true);
                _taskCache.Add(item);
            }
        }
        foreach (ActivitySevenDayQuestMainInfo quest in quests) {
            ActivitySevenDayQuestData questData = DB.DBManager.inst.DB_ActivitySevenDayQuest.Get(activityId, quest.internalId, _selectDayIndex);
            if (questData != null && questData.Status == 2L) {
                ActivitySevenDayTaskItem item = AddTaskItem(quest, _activityInfo.activityId, _selectDayIndex);
                item.gameObject.SetActive(true);
                _taskCache.Add(item);
            }
        }
        // Lays out the new items, then resets the scroll view's position.
        _taskContainer.Reposition();
        _taskScrollView.ResetPosition();
    }
}
