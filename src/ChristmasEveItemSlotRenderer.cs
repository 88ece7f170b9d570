/*
 * Draws one day's card in the Christmas login calendar. UpdateUI looks up the config entry in the
 * "super_log_in_christmas" group whose day equals currentDay, then sets the day labels, the gift
 * icon, the normal or day-25 layout and the one card overlay that matches the reward state. A
 * press is passed through onDailyCardPressed to whoever subscribed, along with the cached entry.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ChristmasEveItemSlotRenderer : MonoBehaviour
{
    public int currentDay;

    public UILabel dayText;
    public UILabel dayGhostingText;

    public UISprite giftSprite;

    public GameObject dailyCardClaimed;
    public GameObject dailyCardExpired;
    public GameObject dailyCardActived;

    public GameObject normalDayNode;
    public GameObject eveDayNode;

    public Action<SuperLoginMainInfo> onDailyCardPressed;

    private SuperLoginMainInfo _mainInfo;

    public void UpdateUI()
    {
        var superLoginMainList = ConfigManager.inst.DB_SuperLoginMain.GetSuperLoginMainInfoListByGroup("super_log_in_christmas");
        if (superLoginMainList != null)
        {
            // If the group list comes back null, _mainInfo keeps whatever an earlier call found,
            // so the card keeps its previous entry.
            _mainInfo = superLoginMainList.Find(x => x.day == currentDay);
        }

        if (_mainInfo == null)
        {
            return;
        }

        dayGhostingText.text = dayText.text = _mainInfo.day.ToString();
        giftSprite.spriteName = _mainInfo.rewardIcon;

        NGUITools.SetActive(normalDayNode, _mainInfo.day != 25);
        NGUITools.SetActive(eveDayNode, _mainInfo.day == 25);

        // All three overlays are hidden first so that only the state matched below is visible;
        // CANT_GET and any other state leave the card bare.
        NGUITools.SetActive(dailyCardClaimed, false);
        NGUITools.SetActive(dailyCardExpired, false);
        NGUITools.SetActive(dailyCardActived, false);

        switch (_mainInfo.RewardState)
        {
            case SuperLoginPayload.DailyRewardState.HAS_GOT:
                NGUITools.SetActive(dailyCardClaimed, true);
                break;

            case SuperLoginPayload.DailyRewardState.EXPIRED:
                NGUITools.SetActive(dailyCardExpired, true);
                break;

            case SuperLoginPayload.DailyRewardState.CAN_GET:
                NGUITools.SetActive(dailyCardActived, true);
                break;
        }
    }

    public void OnDailyCardPressed()
    {
        // Only a card whose reward cannot yet be claimed is ignored; a null entry still reaches
        // the subscriber, which must check it.
        if (_mainInfo != null && _mainInfo.RewardState == SuperLoginPayload.DailyRewardState.CANT_GET)
        {
            return;
        }

        if (onDailyCardPressed != null)
        {
            onDailyCardPressed(_mainInfo);
        }
    }
}
