/*
 * Renders one quest row of a seven-day activity. Init resolves the quest's progress row and any
 * IAP package group tied to its payment parameter. UpdateUI then fills the titles, pooled reward
 * icons, honor points and progress, and picks which buttons to show from the quest status. Icons
 * are tracked in _iconCache so each refresh can return them to the pool, and UpdateUI sets a flag
 * that LateUpdate consumes once. The claim button queues reward animations that play only after
 * the server accepts the claim.
 */
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;

public class ActivitySevenDayTaskItem : ComponentRenderBase
{
    [SerializeField]
    private GameObject _normalCase;
    [SerializeField]
    private UILabel _normalTitle;
    [SerializeField]
    private GameObject _specialCase;
    [SerializeField]
    private GameObject _specialTitleGo;
    [SerializeField]
    private UILabel _specialTitle;
    [SerializeField]
    private UIGrid _itemContainer;
    [SerializeField]
    private Icon _itemTemplate;
    [SerializeField]
    private UILabel _points;
    [SerializeField]
    private UILabel _progressValue;
    [SerializeField]
    private UIButton _gotoBtn;
    [SerializeField]
    private UIButton _claimBtn;
    [SerializeField]
    private UILabel _claimedText;
    [SerializeField]
    private UILabel _claimedBtnText;

	private ActivitySevenDayTaskData _taskData;
	private ActivitySevenDayQuestMainInfo _questInfo;
    private ActivitySevenDayQuestData _questDB;
    /// <summary>
    /// True exactly when PaymentParam resolves to an IAP package group; it switches the special
    /// title, the goto button visibility and what the goto action does.
    /// </summary>
    private bool isIapTask;
    private IAPPackageGroupInfo _iapPackageGroupInfo;
    private bool isInMissionTime;
    private bool isDirty;

    private readonly GameObjectPool _pool = new GameObjectPool();
    private readonly List<Icon> _iconCache = new List<Icon>();

    public override void Init()
    {
        base.Init();
        _taskData = data as ActivitySevenDayTaskData;
        // A wrong data type, a missing questInfo or a missing progress row below leaves the row
        // unrendered and the pool uninitialised.
        if (_taskData == null || _taskData.questInfo == null)
            return;
        _questInfo = _taskData.questInfo;
        isInMissionTime = _taskData.isInMissionTime;
        _questDB = DBManager.inst.DB_ActivitySevenDayQuest.Get(_taskData.activityId, _questInfo.internalId, _taskData.dayIndex);
        if (_questDB == null)
            return;
        // The pool clones the template under the grid, and the template itself is hidden so only
        // pooled copies show.
        _pool.Initialize(_itemTemplate.gameObject, _itemContainer.gameObject);
        _itemTemplate.gameObject.SetActive(false);
        _questInfo = _taskData.questInfo;
        _iapPackageGroupInfo = ConfigManager.inst.DB_IAPPackageGroup.Get(_questInfo.PaymentParam);
        isIapTask = _iapPackageGroupInfo != null;
        UpdateUI();
    }

    public override void Dispose()
    {
        base.Dispose();
        _pool.Clear();
    }
	
    private void UpdateUI()
    {
        // IfSpecial picks which layout and title are visible, but both title labels are still
        // filled.
        _normalCase.SetActive(!_questInfo.IfSpecial);
        _normalTitle.gameObject.SetActive(!_questInfo.IfSpecial);
        _specialCase.SetActive(_questInfo.IfSpecial);
        _specialTitleGo.SetActive(_questInfo.IfSpecial);
        _claimedBtnText.text = Utils.XLAT("id_uppercase_claim");
        _normalTitle.text = _questInfo.LocDescription();
        if (isIapTask)
        {
            _specialTitle.text = Utils.XLAT(_iapPackageGroupInfo.name);
        }
        else
        {
            _specialTitle.text = _questInfo.LocDescription();
        }

        // Old icons go back to the pool before the new reward list is built, so repeated refreshes
        // do not pile up entries.
        ClearIcons();
        var rewards = _questInfo.Rewards.GetRewards();
        foreach (var reward in rewards)
        {
            var icon = AddIcon(reward.internalID, reward.value, _itemContainer.gameObject);
            icon.gameObject.SetActive(true);
            _iconCache.Add(icon);
        }
        _itemContainer.repositionNow = true;
        isDirty = true;

        _points.text = string.Empty + _questInfo.RewardHonorPoint;

        string questValue = string.Empty;
        // Progress is clamped to the range 0 to Goal and shown in red while below the goal. With
        // Goal 5, Progress 3 gives ([ff0000]3[-]/5), and Progress 7 clamps to 5 and gives (5/5).
        float progress = Mathf.Clamp(_questDB.Progress, 0, _questDB.Goal);
        if (progress < _questDB.Goal)
        {
            questValue = string.Format("([ff0000]{0}[-]/{1})", progress, _questDB.Goal);
        }
        else
        {
            questValue = string.Format("({0}/{1})", progress, _questDB.Goal);
        }
        _progressValue.text = Utils.XLAT("event_seven_day_progress") + questValue;

        // The default claimed text is set first; the out-of-mission-time branch of status 0
        // overwrites it with the mission-ended message.
        _claimedText.text = string.Format("[9ce747]{0}[-]", Utils.XLAT("id_claimed"));
        switch (_questDB.Status)
        {
            // Status 0 shows no claim button; during mission time the goto button shows if Goto is
            // positive or this is an IAP task.
            case 0:
                if (isInMissionTime)
                {
                    _gotoBtn.gameObject.SetActive(_questInfo.Goto > 0 || isIapTask);
                    _claimedText.gameObject.SetActive(false);
                }
                else
                {
                    _gotoBtn.gameObject.SetActive(false);
                    _claimedText.gameObject.SetActive(true);
                    _claimedText.text = string.Format("[f64343]{0}[-]", Utils.XLAT("event_seven_days_mission_ended"));
                }
                _claimBtn.gameObject.SetActive(false);
                break;
            // Completed shows only the claim button.
            case (long)ActivitySevenDayQuestStatus.Completed:
                _gotoBtn.gameObject.SetActive(false);
                _claimBtn.gameObject.SetActive(true);
                _claimedText.gameObject.SetActive(false);
                break;
            // Status 2 shows only the claimed label; any other status leaves visibility unchanged.
            case 2:
                _gotoBtn.gameObject.SetActive(false);
                _claimBtn.gameObject.SetActive(false);
                _claimedText.gameObject.SetActive(true);
                break;
        }
    }

    private void LateUpdate()
    {
        // Turning each icon off and on runs Unity's disable and enable callbacks once, a frame
        // after UpdateUI marked the grid for repositioning.
        if (isDirty)
        {
            foreach (var icon in _iconCache)
            {
                icon.gameObject.SetActive(false);
                icon.gameObject.SetActive(true);
            }
            isDirty = false;
        }
    }

    public void OnGotoClick()
    {
        // An IAP task opens the package dialog and stays there; other tasks follow the quest link
        // below when Goto resolves.
        if (isIapTask)
        {
            // A group with no purchasable package shows a toast instead of the dialog.
            IAPStorePackage iAPStorePackage = IAPStorePackagePayload.Instance.GetPackageByGroupId(_iapPackageGroupInfo.internalId);
            if (iAPStorePackage == null)
            {
                UIManager.inst.toast.Show(Utils.XLAT("toast_iap_cannot_purchase"));
                return;
            }
            IAPRecommendedPackageDialog.Parameter recommendParam = new IAPRecommendedPackageDialog.Parameter();
            recommendParam.package = iAPStorePackage;
            recommendParam.closeAfterPurchase = true;
            UIManager.inst.OpenDlg("IAP/IAPRecommendedPackageDialog",
                recommendParam,
                true, true, true);
            return;
        }

        QuestLinkHUDInfo goctoInfo = ConfigManager.inst.DB_QuestLinkHud.GetQuestLinkHudInfo(_questInfo.Goto);
        if (goctoInfo != null)
        {
            // The current dialog is closed before the link parameter is dispatched.
            UIManager.inst.CloseDlg(null);
            LinkerHub.Instance.Distribute(goctoInfo.Param);
        }
    }

    public void OnClaimClick()
    {
        // The animator is cleared and then given one entry per reward before the request is sent,
        // so the queued items are ready when the success callback calls CollectItems.
        RewardsCollectionAnimator.Instance.Clear();

        var rewards = _questInfo.Rewards.GetRewards();
        foreach (var reward in rewards)
        {
            CreateRewardAnimationData(reward.internalID, reward.value);
        }

        ActivitySevenDayPayload.Instance.RequestClaimQuestReward(_taskData.activityId, _questInfo.internalId, _taskData.dayIndex, (ret, data) =>
        {
            if (ret)
            {
                RewardsCollectionAnimator.Instance.CollectSevenDayPoints(_questInfo.RewardHonorPoint, true);
                RewardsCollectionAnimator.Instance.CollectItems(true);
            }
        });
    }

    private void CreateRewardAnimationData(long itemId, long count)
    {
        ItemStaticInfo itemStaticInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
        ItemRewardInfo.Data animationItemData = new ItemRewardInfo.Data()
        {
            count = count,
            icon = itemStaticInfo.ImagePath,
        };
        RewardsCollectionAnimator.Instance.items.Add(animationItemData);
    }

    private void ClearIcons()
    {
        foreach (var icon in _iconCache)
        {
            icon.Dispose();
            _pool.Release(icon.gameObject);
        }
        _iconCache.Clear();
    }

    private Icon AddIcon(long itemId, int count, GameObject container)
    {
        // New icons start inactive; UpdateUI activates them after FeedData and caches them. The
        // label array holds only the count, and Data keeps the item id.
        GameObject go = _pool.AddChild(container);
        go.transform.localScale = _itemTemplate.transform.localScale;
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
}
