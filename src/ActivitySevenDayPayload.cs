/*
 * Acts as the singleton client-side state and request layer for seven-day activities. Activity
 * descriptors come from the "ActivitySevenDay:getInfo" call and fill _activityInfos. Live progress
 * such as start time, points, claim flags and quest status is read from DB tables on every call.
 * Day index, remaining time and red-dot counts are all derived from the DB start time and the
 * server timestamp in fixed 86400-second days. Initialize loads the list and subscribes to DB
 * changes, which are forwarded as OnActivityInfoChanged; Dispose removes the same handlers. Claim
 * and chest requests pass the server's result straight to the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;



public class ActivitySevenDayPayload
{
	public class ActivityInfo : IComponentData
	{
		public long activityId;
		public long groupId;
		/// <summary>
		/// Number of login days; the last of them is the final-reward day.
		/// </summary>
		public long activityDays;
		/// <summary>
		/// Days after the start at which missions end; used by LeftMissionEndSeconds.
		/// </summary>
		public long missionEndDay;
		/// <summary>
		/// Filled from the "finish_day" key and used by LeftTotalSeconds.
		/// </summary>
		public long totalDays;

		public static ActivityInfo Decode(object data)
		{
			// Anything other than a Hashtable decodes to null; otherwise each field is filled from
			// its key.
			Hashtable ht = data as Hashtable;
			if (ht == null)
			{
				return null;
			}

			ActivityInfo info = new ActivityInfo();

			DB.DatabaseTools.UpdateData(ht, "activity_id", ref info.activityId);
			DB.DatabaseTools.UpdateData(ht, "group_id", ref info.groupId);
			DB.DatabaseTools.UpdateData(ht, "activity_days", ref info.activityDays);
			DB.DatabaseTools.UpdateData(ht, "mission_end_day", ref info.missionEndDay);
			DB.DatabaseTools.UpdateData(ht, "finish_day", ref info.totalDays);

			return info;
		}

		public long LeftMissionEndSeconds()
		{
			var dbData = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
			if (dbData == null)
			{
				return 0;
			}
			var serverTime = NetServerTime.inst.ServerTimestamp;
			// This is StartTime + missionEndDay × 86400 − now, floored at 0. For example, with
			// missionEndDay 5 and 3 days elapsed it gives 172800. It returns 0 when there is no DB
			// record.
			var left = dbData.StartTime + missionEndDay * DAY_SECONDS - serverTime;
			left = Math.Max(0, left);
			return left;
		}

		public long LeftTotalSeconds()
		{
			var dbData = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
			if (dbData == null)
			{
				return 0;
			}
			var serverTime = NetServerTime.inst.ServerTimestamp;
			// The same calculation using totalDays, floored at 0.
			var left = dbData.StartTime + totalDays * DAY_SECONDS - serverTime;
			left = Math.Max(0, left);
			return left;
		}

		public long ActiveSeconds(long dayIndex)
		{
			var dbData = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
			if (dbData == null)
			{
				return 0;
			}
			// Returns the timestamp at which dayIndex begins: day 1 is StartTime and day 3 is
			// StartTime + 172800.
			return dbData.StartTime + (dayIndex - 1) * DAY_SECONDS;
		}

		public string GetEntranceIcon()
		{

			ConfigActivitySevenDayGroupInfo config = ConfigManager.inst.DB_ActivitySevenDayGroup.GetData(groupId);
			if (config != null)
			{
				// Returns an empty string when the group has no config.
				return config.Icon;
			}
			return string.Empty;
		}

		public bool ShouldShowLogin()
		{
			var loginRewardConfigs = ConfigManager.inst.DB_ActivitySevenDayLoginReward.GetListByGroupId(groupId);
			if (loginRewardConfigs.Count == 0)
			{
				return false;
			}

			long currentDay = ActivitySevenDayPayload.Instance.GetDayIndex(activityId);
			// True only while the group has login configs and the day index has not passed
			// activityDays; day 8 of 7 gives false.
			if (currentDay <= activityDays)
			{
				return true;
			}

			return false;
		}
	}



	private static ActivitySevenDayPayload _instance;
	public static ActivitySevenDayPayload Instance
	{
		get
		{
			if (_instance == null)
			{
				// Created lazily on first access. The constructor is private, so this is the only
				// instance.
				_instance = new ActivitySevenDayPayload();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Every day calculation uses this fixed 86400-second day counted from StartTime, not calendar
	/// midnight.
	/// </summary>
	private const long DAY_SECONDS = 1 * 24 * 3600;
	private readonly List<ActivityInfo> _activityInfos = new List<ActivityInfo>();


	/// <summary>
	/// Raised after each successful getInfo and on every change to either DB table.
	/// </summary>
	public event Action OnActivityInfoChanged;

	private ActivitySevenDayPayload()
	{
	}

	public void Initialize()
	{
		LoadSevenDataInfo();
		DB.DBManager.inst.DB_ActivitySevenDayQuest.onDataChanged += OnActivitySevenDayDBChanged;
		DB.DBManager.inst.DB_ActivitySevenDay.onDataChanged += OnActivitySevenDayDBChanged;
	}

	public void Dispose()
	{
		DB.DBManager.inst.DB_ActivitySevenDayQuest.onDataChanged -= OnActivitySevenDayDBChanged;
		DB.DBManager.inst.DB_ActivitySevenDay.onDataChanged -= OnActivitySevenDayDBChanged;
	}

	private void OnActivitySevenDayDBChanged(object data)
	{
		// The changed data is ignored; listeners re-read whatever they need.
		OnActivityInfoChanged?.Invoke();
	}

	//////////////////////////////////////////////////////////////////////////
	// 通过DB获取数据 数据都为实时同步
	public long GetMyPoints(long activityId)
	{
		var data = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
		if (data == null)
		{
			// Returns 0 points when the activity has no DB record.
			return 0;
		}
		return data.Points;
	}

	public void RecordDlgOpen(long activityId)
	{
		var dayIndex = GetDayIndex(activityId);
		// The key is per player and per day index, so a new day produces a new key and the dialog
		// qualifies again.
		var key = "dlg_" + activityId + "_" + dayIndex;
		PlayerPrefsEx.SetIntByUid(key, 1);
	}

	public bool IsDlgOpenedToday(long activityId)
	{
		var dayIndex = GetDayIndex(activityId);
		var key = "dlg_" + activityId + "_" + dayIndex;
		var val = PlayerPrefsEx.GetIntByUid(key);
		return val > 0;
	}

	public void RecordDayTabClicked(long activityId, long dayIndex)
	{
		// This key has no prefix: activity id and day joined by "_".
		var key = activityId + "_" + dayIndex;
		PlayerPrefsEx.SetIntByUid(key, 1);
	}

	public bool IsDayTabClicked(long activityId, long dayIndex)
	{
		var key = activityId + "_" + dayIndex;
		var val = PlayerPrefsEx.GetIntByUid(key);
		return val > 0;
	}

	public bool IsChestClaimed(long activityId, long sequence)
	{
		var data = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
		if (data == null)
		{
			// With no DB record the chest counts as claimed, so it never adds a red dot.
			return true;
		}
		return data.IsChestClaimed(sequence);
	}

	public int GetTotalRedPoints(long activityId)
	{
		return GetLoginRedPoints(activityId) + GetTotalForWarPoints(activityId);
	}

	public int GetLoginRedPoints(long activityId)
	{
		int count = 0;
		long dayIndex = Instance.GetDayIndex(activityId);

		// 今日
		if (!IsLoginRewardClaimed(activityId, dayIndex))
		{
			count++;
		}

		// 特殊节点
		ActivityInfo activityInfo = Instance.GetActivityInfo(activityId);
		// The final-reward dot appears only on exactly the last day; on day 7 of 7 with both
		// rewards unclaimed, the count is 2.
		if (activityInfo != null && !IsFinalRewardClaimed(activityId) && dayIndex == activityInfo.activityDays)
		{
			count++;
		}

		return count;
	}

	public int GetTotalForWarPoints(long activityId)
	{
		var activityInfo = GetActivityInfo(activityId);
		if (activityInfo == null)
		{
			return 0;
		}

		int count = 0;
		long dayIndex = GetDayIndex(activityId);
		// Only days 1 through today, capped at activityDays, are counted; on day 3 of 7 that is
		// days 1 to 3. Reachable unclaimed chests are added after the loop.
		for (int i = 1; i <= activityInfo.activityDays; i++)
		{
			// 可以查看前一天（已经结束）的和今日的
			if (i <= dayIndex)
			{
				count += GetTotalRedPointsByDay(activityId, activityInfo.groupId, i);
			}
		}
		count += GetTotalChestPoints(activityId, activityInfo.groupId);
		return count;
	}

	public int GetTotalChestPoints(long activityId, long groupId)
	{
		var chestList = ConfigManager.inst.DB_ActivitySevenDayQuestChest.GetNormalChestList(groupId);
		var currentPoints = Instance.GetMyPoints(activityId);
		var count = 0;
		foreach (var chestConfig in chestList)
		{
			// A chest counts once points reach its requirement and it has not been claimed.
			var isReached = chestConfig.ActivityPointReq <= currentPoints;
			var isClaimed = IsChestClaimed(activityId, chestConfig.Sequence);
			if (isReached && !isClaimed)
			{
				count++;
			}
		}
		return count;
	}

	public int GetTotalRedPointsByDay(long activityId, long groupId, long day)
	{
		var tabInfos = ConfigManager.inst.DB_ActivitySevenDayQuestTab.GetTabs(groupId, day);
		if (tabInfos == null)
		{
			return 0;
		}

		int count = 0;
		foreach (var tab in tabInfos)
		{
			count += GetTotalRedPointsByCategory(activityId, day, tab.internalId);
		}
		return count;
	}

	public int GetTotalRedPointsByCategory(long activityId,long dayIndex, long tabId)
	{
		var questInfos = ConfigManager.inst.DB_ActivitySevenDayQuestMain.GetQuestsByTab(tabId);
		if (questInfos == null)
		{
			return 0;
		}

		int count = 0;
		foreach (var questInfo in questInfos)
		{
			ActivitySevenDayQuestData activityData = DB.DBManager.inst.DB_ActivitySevenDayQuest.Get(activityId,questInfo.internalId,dayIndex);
			// Quests without a DB record are skipped; only those with status Completed are
			// counted.
			if (activityData == null)
			{
				continue;
			}

			var isCompleted = activityData.Status == (int)ActivitySevenDayQuestStatus.Completed;
			if (isCompleted)
			{
				count++;
			}
		}
		return count;
	}

	//////////////////////////////////////////////////////////////////////////
	// Service数据, 打开界面时拉取

	public ActivityInfo GetActivityInfo(long activityId)
	{
		// Linear search that returns the first match, or null before the list is loaded.
		foreach (var info in _activityInfos)
		{
			if (info.activityId == activityId)
			{
				return info;
			}
		}
		return null;
	}

	public List<ActivityInfo> GetActivityInfos()
	{
		// Returns the live list itself, so later loads clear and refill what callers hold.
		return _activityInfos;
	}

	//////////////////////////////////////////////////////////////////////////
	// 发协议接口 必须实时拉取

	public long GetDayIndex(long activityId)
	{
		var dbData = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
		if (dbData == null)
		{
			// Without a DB record the day is 1.
			return 1;
		}
		var passedSeconds = NetServerTime.inst.ServerTimestamp - dbData.StartTime;
		passedSeconds = Math.Max(0, passedSeconds);
		// Elapsed time before the start is floored at 0. For example, StartTime + 90000 gives 1 +
		// 1 = day 2.
		return 1 + passedSeconds / DAY_SECONDS;
	}

	public bool IsLoginRewardClaimed(long activityId,long dayIndex)
	{
		var dbData = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
		if (dbData == null)
		{
			// With no record the reward counts as claimed, so it shows no red dot.
			return true;
		}
		return dbData.IsLoginRewardClaimed(dayIndex);
	}

	public bool IsFinalRewardClaimed(long activityId)
	{
		var dbData = DB.DBManager.inst.DB_ActivitySevenDay.Get(activityId);
		if (dbData == null)
		{
			return true;
		}
		return dbData.IsFinalRewardClaimed();
	}

	public void AutoOpenActivitySevenDayDlg()
	{
		LoadSevenDataInfo((bool ret, object data) => {
	

			if (ret)
			{
				// Nothing opens while a tutorial is running.
				if (TutorialManager.Instance.IsRunning)
				{
					return;
				}
				foreach (var activityInfo in _activityInfos)
				{
					var dayIndex = GetDayIndex(activityInfo.activityId);
					// One dialog opens for every activity still within its login days that is not
					// yet recorded as opened today.
					if (dayIndex <= activityInfo.activityDays &&
						!IsDlgOpenedToday(activityInfo.activityId))
					{
						ActivitySevenDayDlg.Parameter parameter = new ActivitySevenDayDlg.Parameter();
						parameter.activityId = activityInfo.activityId;
						//Open Dlg
						UI.UIManager.inst.OpenDlg("ActivitySevenDay/NewbieActivityDlg", parameter, true, true, true);
					}
				}
			}

		});
	}

	private void LoadSevenDataInfo(Action<bool,object> callback = null)
	{
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		// A failed request, a non-Hashtable response or a non-ArrayList activity_list returns
		// without the callback or the event. A response with no activity_list keeps the old list
		// but still calls both.
		MessageHub.inst.GetPortByAction("ActivitySevenDay:getInfo").SendLoader(postData, (bool ret, object responseData) => {
			if (ret)
			{
				Hashtable data = responseData as Hashtable;
				if (data == null)
				{
					return;
				}

				if (data.ContainsKey("activity_list"))
				{
					ArrayList array = data["activity_list"] as ArrayList;
					if (array == null)
					{
						return;
					}

					// The list is cleared only after the array is confirmed, so a malformed
					// response keeps the previous list.
					_activityInfos.Clear();
					foreach (var item in array)
					{
						_activityInfos.Add(ActivityInfo.Decode(item));
					}
				}

				if (callback != null)
				{
					callback(true, responseData);
				}

				OnActivityInfoChanged?.Invoke();
			}
		}, true, false);
	}

	public void RequestOpenChest(long activityId, long index, Action<bool, object> callback = null)
	{
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("activity_id", activityId);
		postData.Add("index", index);
		// The optional callback receives the server's ret and data unchanged.
		MessageHub.inst.GetPortByAction("ActivitySevenDay:openChest").SendRequest(postData, (bool ret, object data) => {
			if (callback != null)
			{
				callback(ret, data);
			}
		}, true);
	}

	public void RequestClaimQuestReward(long activityId, long questId, long day, Action<bool, object> callback = null)
	{
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("activity_id", activityId);
		postData.Add("quest_id", questId);
		postData.Add("day", day);
		// Sends the quest id together with its day; the result goes to the optional callback.
		MessageHub.inst.GetPortByAction("ActivitySevenDay:claimQuestReward").SendRequest(postData, (bool ret, object data) => {
			if (callback != null)
			{
				callback(ret, data);
			}
		}, true);
	}

	public void RequestClaimLoginReward(long activityId, Action<bool, object> callback = null)
	{
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("activity_id", activityId);
		// Sends only the activity id; the result goes to the optional callback.
		MessageHub.inst.GetPortByAction("ActivitySevenDay:claimLoginReward").SendRequest(postData, (bool ret, object data) => {
			if (callback != null)
			{
				callback(ret, data);
			}
		}, true);
	}

	public void RequestClaimLoginSpecialReward(long activityId, Action<bool, object> callback = null)
	{
		Hashtable postData = new Hashtable();
		postData.Add("uid", PlayerData.inst.uid);
		postData.Add("activity_id", activityId);
		// Sends only the activity id to claim the final special reward.
		MessageHub.inst.GetPortByAction("ActivitySevenDay:claimLoginSpecialReward").SendRequest(postData, (bool ret, object data) => {
			if (callback != null)
			{
				callback(ret, data);
			}
		}, true);
	}
}
