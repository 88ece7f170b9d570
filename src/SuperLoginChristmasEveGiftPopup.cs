/*
 * Confirmation popup for one Christmas login gift. OnShow takes the day's config entry and a
 * notify callback from its Parameter, shows the greeting and reward texture, and enables claiming
 * only in the CAN_GET state. A successful claim request notifies the caller with the day, plays
 * the reward fly-in for the entry's items and closes the popup; a failed one leaves it open.
 */
using System;
using UnityEngine;

public class SuperLoginChristmasEveGiftPopup : UI.Popup
{
    public UIButton receiveGiftButton;
    public UITexture giftTexture;
    public UILabel giftGreetings;

    private SuperLoginMainInfo _mainInfo;
    private Action<int> _giftReceived;

    public override void OnShow(UI.UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);

        var param = orgParam as Parameter;
        // Without a Parameter the fields keep their previous values, and with no entry UpdateUI
        // leaves the view untouched.
        if (param != null)
        {
            _mainInfo = param.mainInfo;
            _giftReceived = param.onGiftReceived;
        }

        UpdateUI();
    }

    public void OnCloseBtnPressed()
    {
        UI.UIManager.inst.ClosePopup(this.ID, null);
    }

    public void OnClaimBtnPressed()
    {
        if (_mainInfo == null)
        {
            return;
        }

        SuperLoginPayload.Instance.ReceiveDailyReward(_mainInfo.day, "super_log_in_christmas", (ret, data) => 
        {
            if (ret)
            {
                if (_giftReceived != null)
                {
                    _giftReceived(_mainInfo.day);
                }

                ShowGiftReceivedEffect();
                OnCloseBtnPressed();
            }
        });
    }

    private void ShowGiftReceivedEffect()
    {
        if (_mainInfo == null || _mainInfo.Rewards == null)
        {
            return;
        }

        // The animator's item list is cleared first so only this gift's items fly.
        RewardsCollectionAnimator.Instance.Clear();

        foreach (var item in _mainInfo.Rewards.rewards)
        {
             long id = 0;
             // Reward keys are item ids as text; a key that fails to parse becomes 0 and is
             // skipped, as is an id with no item config.
             long.TryParse(item.Key, out id);
             var itemInfo = ConfigManager.inst.DB_Items.GetItem(id);
             if (id > 0 && itemInfo != null)
             {
                ItemRewardInfo.Data data = new ItemRewardInfo.Data();
                data.icon = itemInfo.ImagePath;
                data.count = item.Value;
                
                RewardsCollectionAnimator.Instance.items.Add(data);
             }
        }

        RewardsCollectionAnimator.Instance.CollectItems(false);
    }

    private void UpdateUI()
    {
        if (_mainInfo == null)
        {
            return;
        }

        receiveGiftButton.isEnabled = _mainInfo.RewardState == SuperLoginPayload.DailyRewardState.CAN_GET;

        giftGreetings.text = _mainInfo.Description;
        BuilderFactory.Instance.HandyBuild(giftTexture, _mainInfo.RewardIconPath, null, true, false, string.Empty);
    }

    public class Parameter : UI.Popup.PopupParameter
    {
        public SuperLoginMainInfo mainInfo;
        public Action<int> onGiftReceived;
    }
}
