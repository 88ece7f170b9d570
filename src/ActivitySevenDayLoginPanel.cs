/*
 * Shows the login-reward panel of a seven-day activity: today's rewards, and either tomorrow's
 * rewards with a preview of the final special reward or, on the last day, that final reward with
 * its own claim button. Init reads the ActivityInfo from the component data, clamps the current
 * day to the activity length and looks up today's and the last day's reward configs. Only then
 * does it set up the icon pool and build the UI. Reward icons come from a pool initialized with
 * _extraRewardIcon1's GameObject. They are tracked in two caches so that ClearTables can return
 * them before each rebuild and on Dispose. A claim click starts the chest animator, waits
 * shake_delay seconds, queues fly-in items, then sends the claim request and plays the collection
 * only on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 7日活动－登陆奖励面板
public class ActivitySevenDayLoginPanel : ComponentRenderBase
{
	[SerializeField]
	private UITable _tableToday;
	[SerializeField]
	private UIButton _todayClaimBtn;
	[SerializeField]
	private UILabel _todayClaimedText;
	[SerializeField]
	private GameObject _caseNormal;
	[SerializeField]
	private UITable _tableTomorrow;
	[SerializeField]
	private Icon _extraRewardIcon1;
	[SerializeField]
	private GameObject _caseFinal;
	[SerializeField]
	private Icon _extraRewardIcon2;
	[SerializeField]
	private UIButton _extraClaimBtn;
	[SerializeField]
	private UILabel _extraClaimedText;
	[SerializeField]
	private UITexture _dailyChestClose;
	[SerializeField]
	private UITexture _dailyChestOpen;
	[SerializeField]
	private UITexture _finalRewardClose;
	[SerializeField]
	private UITexture _finalRewardOpen;


	private readonly GameObjectPool _pool = new GameObjectPool();
	/// <summary>
	/// Icons taken from the pool for today's table. ClearTables disposes and releases exactly what
	/// is listed here and in _tomorrowRewardsCache, so every AddIcon result must be recorded in one
	/// of them.
	/// </summary>
	private readonly List<Icon> _todayRewardsCache = new List<Icon>();
	private readonly List<Icon> _tomorrowRewardsCache = new List<Icon>();

	private ActivitySevenDayPayload.ActivityInfo _activityInfo;
	/// <summary>
	/// One-based day index, clamped in Init to activityDays, so on or after the last day the panel
	/// shows the final case.
	/// </summary>
	private long currentDay = 0;

	private ConfigActivitySevenDayLoginRewardInfo _loginRewardConfig;
	private ConfigActivitySevenDayLoginRewardInfo _finalRewardConfig;

	/// <summary>
	/// The pending delayed claim. There is at most one, because each click stops the previous
	/// coroutine before starting another.
	/// </summary>
	private UnityEngine.Coroutine _coroutine;
	/// <summary>
	/// Seconds the closed-chest animator plays before the reward items are queued and the claim
	/// request is sent.
	/// </summary>
	public float shake_delay = 1.0f;

	public override void Init()
	{
		base.Init();

		_activityInfo = data as ActivitySevenDayPayload.ActivityInfo;
		// If data is not an ActivityInfo, Init returns with the pool uninitialized and nothing
		// built.
		if (_activityInfo == null)
		{
			return;
		}
		currentDay = ActivitySevenDayPayload.Instance.GetDayIndex(_activityInfo.activityId);
		// GetDayIndex keeps counting past the activity's end, so the day is capped here; for
		// example, day 9 of a 7-day activity becomes 7 and selects the last day's config.
		currentDay = Math.Min(_activityInfo.activityDays, currentDay);
		_loginRewardConfig = ConfigManager.inst.DB_ActivitySevenDayLoginReward.GetDataByDay(_activityInfo.groupId, currentDay);
		_finalRewardConfig = ConfigManager.inst.DB_ActivitySevenDayLoginReward.GetDataByDay(_activityInfo.groupId, _activityInfo.activityDays);
		// UpdateUI dereferences both configs, so the panel is left unbuilt if either day has no
		// config.
		if (_loginRewardConfig == null || _finalRewardConfig == null)
		{
			return;
		}

		// The pool must be initialized before UpdateUI calls AddIcon.
		_pool.Initialize(_extraRewardIcon1.gameObject, _tableToday.gameObject);
		UpdateUI();
	}

	public override void Dispose()
	{
		base.Dispose();

		// Icons go back to the pool before it is cleared, and the pending claim coroutine is
		// stopped so it cannot run after disposal.
		ClearTables();
		_pool.Clear();
		StopCoroutine();
	}

	private void UpdateUI()
	{
		// Cleared first so that repeated refreshes do not stack extra icons in the tables.
		ClearTables();

		// 更新特殊奖励
		if (currentDay < _activityInfo.activityDays)
		{
			// Before the last day. Tomorrow is currentDay + 1, which is at most activityDays here;
			// for example, on day 6 of 7 it shows day 7's rewards.
			_caseNormal.SetActive(true);
			_caseFinal.SetActive(false);

			List<Reward.RewardsValuePair> todayRewards = _loginRewardConfig.Rewards.GetRewards();
			foreach (var rewardPair in todayRewards)
			{
				Icon icon = AddIcon(rewardPair.internalID, rewardPair.value, _tableToday);
				// AddIcon returns the object inactive, and it is shown only once its data is fed.
				icon.gameObject.SetActive(true);
				_todayRewardsCache.Add(icon);
			}
			// Reposition runs after all children are added so that the table lays them out
			// together.
			_tableToday.Reposition();

			ConfigActivitySevenDayLoginRewardInfo tomorrowConfig = ConfigManager.inst.DB_ActivitySevenDayLoginReward.GetDataByDay(_activityInfo.groupId, currentDay + 1);
			List<Reward.RewardsValuePair> tomorrowRewards = tomorrowConfig.Rewards.GetRewards();
			foreach (var rewardPair in tomorrowRewards)
			{
				Icon icon = AddIcon(rewardPair.internalID, rewardPair.value, _tableTomorrow);
				icon.gameObject.SetActive(true);
				_tomorrowRewardsCache.Add(icon);
			}
			_tableTomorrow.Reposition();

			// Besides previewing the final reward, _extraRewardIcon1 also supplies the scale that
			// AddIcon copies to pooled icons.
			_extraRewardIcon1.StartAutoTip();
			_extraRewardIcon1.StopAutoFillName();
			_extraRewardIcon1.FeedData(GetFinalRewardData());
		}
		else
		{
			// Last day: only today's rewards plus the claimable final reward.
			_caseNormal.SetActive(false);
			_caseFinal.SetActive(true);
			List<Reward.RewardsValuePair> todayRewards = _loginRewardConfig.Rewards.GetRewards();
			foreach (var rewardPair in todayRewards)
			{
				Icon icon = AddIcon(rewardPair.internalID, rewardPair.value, _tableToday);
				icon.gameObject.SetActive(true);
				_todayRewardsCache.Add(icon);
			}
			_tableToday.Reposition();

			_extraRewardIcon2.StartAutoTip();
			_extraRewardIcon2.StopAutoFillName();
			_extraRewardIcon2.FeedData(GetFinalRewardData());

			bool isFinalRewardClaimed = ActivitySevenDayPayload.Instance.IsFinalRewardClaimed(_activityInfo.activityId);
			_extraClaimBtn.gameObject.SetActive(!isFinalRewardClaimed);
			_extraClaimedText.gameObject.SetActive(isFinalRewardClaimed);
			_finalRewardClose.gameObject.SetActive(!isFinalRewardClaimed);
			// The animator stays disabled on refresh so that the closed chest rests until a claim
			// click enables it.
			_finalRewardClose.GetComponent<Animator>().enabled = false;
			_finalRewardOpen.gameObject.SetActive(isFinalRewardClaimed);
		}

		// The daily claim state applies in both cases and uses the clamped day.
		bool isRewardClaimed = ActivitySevenDayPayload.Instance.IsLoginRewardClaimed(_activityInfo.activityId, currentDay);
		_todayClaimBtn.gameObject.SetActive(!isRewardClaimed);
		_todayClaimedText.gameObject.SetActive(isRewardClaimed);
		_dailyChestClose.gameObject.SetActive(!isRewardClaimed);
		_dailyChestClose.GetComponent<Animator>().enabled = false;
		_dailyChestOpen.gameObject.SetActive(isRewardClaimed);
	}

	private void StopCoroutine()
	{
		if (_coroutine != null)
		{
			Utils.StopCoroutine(_coroutine);
			// Clearing the field makes a second call a no-op.
			_coroutine = null;
		}
	}

	public void OnDailyRewardClaimClick()
	{
		// Enabling the animator starts the chest animation; the claim itself runs only after
		// shake_delay.
		_dailyChestClose.GetComponent<Animator>().enabled = true;
		StopCoroutine();
		_coroutine = Utils.ExecuteInSecs(shake_delay, delegate ()
		{
			// The collection animator is cleared so that only this claim's items are queued.
			RewardsCollectionAnimator.Instance.Clear();
			List<Reward.RewardsValuePair> todayRewards = _loginRewardConfig.Rewards.GetRewards();
			foreach (var rewardPair in todayRewards)
			{
				CreateRewardAnimationData(rewardPair.internalID, rewardPair.value);
			}

			// Only the activity id is sent. On failure the queued items are not collected and stay
			// until the next claim clears them.
			ActivitySevenDayPayload.Instance.RequestClaimLoginReward(_activityInfo.activityId, delegate (bool ret, object data) {
				if (ret)
				{
					RewardsCollectionAnimator.Instance.CollectItems(true);
				}
			});
		});
	}

	public void OnSpecialRewardClaimClick()
	{
		_finalRewardClose.GetComponent<Animator>().enabled = true;
		StopCoroutine();
		_coroutine = Utils.ExecuteInSecs(shake_delay, delegate ()
		{
			RewardsCollectionAnimator.Instance.Clear();
			// The final reward is the single special item from the last day's config.
			CreateRewardAnimationData(_finalRewardConfig.RewardSpecialId, _finalRewardConfig.RewardSpecialValue);

			ActivitySevenDayPayload.Instance.RequestClaimLoginSpecialReward(_activityInfo.activityId, delegate (bool ret, object data) {
				if (ret)
				{
					RewardsCollectionAnimator.Instance.CollectItems(true);
				}
			});
		});
	}

	private void ClearTables()
	{
		// Each icon is disposed before its GameObject returns to the pool. The lists are emptied
		// afterwards so that nothing is released twice.
		foreach (var icon in _todayRewardsCache)
		{
			icon.Dispose();
			_pool.Release(icon.gameObject);
		}
		_todayRewardsCache.Clear();

		foreach (var icon in _tomorrowRewardsCache)
		{
			icon.Dispose();
			_pool.Release(icon.gameObject);
		}
		_tomorrowRewardsCache.Clear();
	}

	private Icon AddIcon(long itemId, int count, UITable table)
	{
		// Takes a pooled child under the given table and copies the template's scale. The count
		// becomes the icon's only text and the item id goes into Data.
		GameObject go = _pool.AddChild(table.gameObject);
		go.transform.localScale = _extraRewardIcon1.transform.localScale;
		go.SetActive(false);
		Icon icon = go.GetComponent<Icon>();

		icon.StartAutoTip();
		icon.StopAutoFillName();
		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
		IconData iconData = new IconData(itemStaticInfo.ImagePath, new string[] { count.ToString() });
		iconData.Data = itemId;
		icon.FeedData(iconData);
		return icon;
	}

	private IconData GetFinalRewardData()
	{
		// Builds the same kind of IconData as AddIcon, from the last day's special reward fields.
		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(_finalRewardConfig.RewardSpecialId);
		IconData iconData = new IconData(itemStaticInfo.ImagePath, new string[] { _finalRewardConfig.RewardSpecialValue.ToString() });
		iconData.Data = _finalRewardConfig.RewardSpecialId;
		return iconData;
	}

	private void CreateRewardAnimationData(long itemId, long count)
	{
		// Appends one item to the collection animator's list. The reward's int count widens to
		// long here.
		ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
		var itemData = new ItemRewardInfo.Data();
		itemData.count = count;
		itemData.icon = itemStaticInfo.ImagePath;
		RewardsCollectionAnimator.Instance.items.Add(itemData);
	}
}
