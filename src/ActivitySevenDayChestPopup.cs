/*
 * Popup for one seven-day activity chest. It shows the chest as normal or final and open or
 * closed, lists the reward icons, and shows a claim button, a hint or a claimed label depending on
 * the player's points. OnOpen sets up the icon pool and stores the chest data before the first
 * UpdateUI. UpdateUI rebuilds the whole view from the payload each time and returns the old icons
 * to the pool first. Claiming starts the closed chest's shake, then after shake_delay seconds it
 * queues the reward animation and sends the open request, refreshing the view only when the server
 * accepts.
 */
using System.Collections.Generic;
using UI;
using UnityEngine;

public class ActivitySevenDayChestPopup : Popup
{
    [SerializeField] private GameObject _normalChest;
    [SerializeField] private GameObject _normalChestOpen;
    [SerializeField] private GameObject _normalChestClose;
    [SerializeField] private GameObject _finalChest;
    [SerializeField] private GameObject _finalChestOpen;
    [SerializeField] private GameObject _finalChestClose;
    [SerializeField] private UITable _iconContainer;
    [SerializeField] private Icon _iconTemplate;
    [SerializeField] private GameObject _claimBtn;
    [SerializeField] private GameObject _claimedText;
    [SerializeField] private GameObject _insufficientHint;

    private ActivitySevenDayChestData _chestData;
    private Coroutine _coroutine;
    /// <summary>
    /// Seconds between starting the shake animation and sending the open request.
    /// </summary>
    public float shake_delay = 1f;

    private readonly GameObjectPool _pool = new GameObjectPool();
    private readonly List<Icon> _iconCache = new List<Icon>();

    public override void OnOpen(UIControler.UIParameter orgParam = null)
    {
        base.OnOpen(orgParam);

        Parameter param = orgParam as Parameter;
        // UpdateUI reads _chestData, so it is skipped when no chest data was passed.
        if (param == null || param.chestData == null)
        {
            return;
        }

        _pool.Initialize(_iconTemplate.gameObject, _iconContainer.gameObject);

        _chestData = param.chestData;

        UpdateUI();
    }

    public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);
        // Cancels a pending delayed claim started by OnClaimClick before the icons and pool are
        // cleared.
        StopCoroutine();
        ClearIconCache();
        _pool.Clear();
    }

    private void OnQuestDataChanged(object data)
    {
        UpdateUI();
    }

    private void StopCoroutine()
    {
        if (_coroutine != null)
        {
            Utils.StopCoroutine(_coroutine);
            _coroutine = null;
        }
    }

    private void UpdateUI()
    {
        long activityId = _chestData.activityInfo.activityId;
        bool claimed = ActivitySevenDayPayload.Instance.IsChestClaimed(activityId, _chestData.chestConfig.Sequence);
        long myPoints = ActivitySevenDayPayload.Instance.GetMyPoints(activityId);
        
        // Example: with a requirement of 100, 80 points shows only the hint. 120 points shows the
        // claim button if the chest is unclaimed, or the claimed label if it is claimed.
        if (myPoints < _chestData.chestConfig.ActivityPointReq)
        {
            _insufficientHint.SetActive(true);
            _claimBtn.SetActive(false);
            _claimedText.SetActive(false);
        }
        else
        {
            _insufficientHint.SetActive(false);
            _claimBtn.SetActive(!claimed);
            _claimedText.SetActive(claimed);
        }

        // The claimed flag alone picks the open or closed art, whatever the points are.
        if (_chestData.chestConfig.IfFinalChest)
        {
            _finalChest.SetActive(true);
            _normalChest.SetActive(false);
            _finalChestOpen.SetActive(claimed);
            _finalChestClose.SetActive(!claimed);
        }
        else
        {
            _finalChest.SetActive(false);
            _normalChest.SetActive(true);
            _normalChestOpen.SetActive(claimed);
            _normalChestClose.SetActive(!claimed);
        }

        // Old icons go back to the pool before new ones are added, so repeated refreshes do not
        // stack icons.
        ClearIconCache();

        List<Reward.RewardsValuePair> rewards = _chestData.chestConfig.Rewards.GetRewards();
        foreach (Reward.RewardsValuePair r in rewards)
        {
            Icon icon = AddIcon(r.internalID, r.value);
            icon.gameObject.SetActive(true);
            _iconCache.Add(icon);
        }
        _iconContainer.Reposition();

        // The shake animators stay off until a claim click turns them on, and each refresh turns
        // them off again.
        _normalChestClose.GetComponent<Animator>().enabled = false;
        _finalChestClose.GetComponent<Animator>().enabled = false;
    }

    private void ClearIconCache()
    {
        // 把所有icon释放到对象池中
        foreach (Icon icon in _iconCache)
        {
            _pool.Release(icon.gameObject);
        }
        _iconCache.Clear();
    }

    private Icon AddIcon(long itemId, long count)
    {
        GameObject goIcon = _pool.AddChild(_iconContainer.gameObject);
        // Each pooled object gets the template's scale and stays hidden until the caller activates
        // it after FeedData.
        goIcon.transform.localScale = _iconTemplate.transform.localScale;

        goIcon.SetActive(false);
        Icon icon = goIcon.GetComponent<Icon>();
        icon.StartAutoTip();
        icon.StopAutoFillName();

        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);

        IconData data = new IconData(itemInfo.ImagePath, new string[] { count.ToString() });
        data.Data = itemId;

        icon.FeedData(data);

        return icon;
    }

    public void OnClaimClick()
    {
        _normalChestClose.GetComponent<Animator>().enabled = true;
        _finalChestClose.GetComponent<Animator>().enabled = true;

        // A second click restarts the delay, leaving one pending claim instead of two.
        StopCoroutine();
        _coroutine = Utils.ExecuteInSecs(shake_delay, () =>
        {
            // The animator's item list is cleared and refilled with this chest's rewards before
            // the request, so CollectItems on success plays these rewards.
            RewardsCollectionAnimator.Instance.Clear();
            List<Reward.RewardsValuePair> rewards = _chestData.chestConfig.Rewards.GetRewards();
            foreach (Reward.RewardsValuePair r in rewards)
            {
                CreateRewardAnimationData(r.internalID, r.value);
            }

            ActivitySevenDayPayload.Instance.RequestOpenChest(_chestData.activityInfo.activityId, _chestData.chestConfig.Sequence,  (bool ret, object data) =>
            {
                // On failure nothing is refreshed and no rewards are collected.
                if (ret)
                {
                    RewardsCollectionAnimator.Instance.CollectItems(true);
                    UpdateUI();
                }
            });
        });
    }

    private void CreateRewardAnimationData(long itemId, long count)
    {
        ItemStaticInfo itemInfo = ConfigManager.inst.DB_Items.GetItem(itemId);
        ItemRewardInfo.Data info = new ItemRewardInfo.Data()
        {
            count = count,
            icon = itemInfo.ImagePath
        };
        RewardsCollectionAnimator.Instance.items.Add(info);
    }

    public void OnCloseClick()
    {
        UIManager.inst.ClosePopup(ID);
    }

    public class Parameter : UI.Popup.PopupParameter
    {
        public ActivitySevenDayChestData chestData;
    }
}
