/*
 * One activity row in the daily dialog. SetData binds a configured activity and picks its icon
 * kind from the ImageType string. It then shows either a lock with the required stronghold level
 * or a progress label computed from the player's record. DisplayDailyActivy uses the stored id and
 * lock flag to show a toast or to open the detail popup. The dialog wires both callbacks, so chest
 * effects are hidden while the detail popup is open and come back when it closes.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

public class DailyActivyItem : MonoBehaviour
{
    public UILabel title;
    public UISprite lockImage;
    public UILabel currentProgressValue;
    public UILabel CompleteProgressValue;
    public UILabel requireProgressValue;
    public UITexture icon;
    /// <summary>
    /// Set by SetData. Refresh and DisplayDailyActivy use it to look the activity up again.
    /// </summary>
    long currentActivyId;
    /// <summary>
    /// Mirrors the lock branch taken in the last SetData.
    /// </summary>
    bool isLock = false;
    public ComplexTypeIcon complexIcon;

    public Action onShowBoxEffect;//当弹框显示的动画隐藏
    public Action onHideBoxEffect;//当弹框隐藏的时候显示动画

    /// <summary>
    /// 打开活动详情
    /// </summary>
    public void DisplayDailyActivy()
    {
        // A locked row only shows a toast naming the unlock level and opens no popup.
        if (isLock)
        {
            DailyActivyInfo data = ConfigManager.inst.DB_DailyActivies.GetDailyActivyInfo(currentActivyId);
            Dictionary<string, string> term = new Dictionary<string, string>();
            term.Add("num", data.UnlockLevel.ToString());
            string message = I2.Loc.ScriptLocalization.GetWithPara("toast_daily_reward_requirement_tip", term, true);
            UIManager.inst.toast.Show(message);
            return;
        }

        // Runs before the popup opens, and the dialog sets it to hide every chest effect.
        // onShowBoxEffect is handed to the popup so it can undo this on close.
        if (onHideBoxEffect != null)
        {
            onHideBoxEffect();
        }

        DailyActiveDetailPopup.Parameter parameter = new DailyActiveDetailPopup.Parameter();
        parameter.activy_id = currentActivyId;
        parameter.onCloseHandler = onShowBoxEffect;
        UIManager.inst.OpenPopup("DailyActivy/DailyActivyDetailPopUp", parameter);
    }

    public void Refresh()
    {
        DailyActivyInfo info = ConfigManager.inst.DB_DailyActivies.GetDailyActivyInfo(currentActivyId);
        if (info != null)
        {
            SetData(info);
        }
    }

    public void Clear()
    {
        // Releases whatever the icon built, before the dialog destroys the row.
        complexIcon.Clear();
    }

    public void SetData(DailyActivyInfo info)
    {
        currentActivyId = info.internalId;

        ComplexTypeIcon.ImageType imageType = ComplexTypeIcon.ImageType.None;
        ComplexTypeIcon.SubType subType = ComplexTypeIcon.SubType.None;
        // "building" gives a GameObject icon and "daily" a texture of the daily subtype. Any other
        // value, including null, falls to an item texture.
        switch (info.ImageType)
        {
            case "building":
                imageType = ComplexTypeIcon.ImageType.GO;
                subType = ComplexTypeIcon.SubType.Building;
                break;
            case "daily":
                imageType = ComplexTypeIcon.ImageType.UITexture;
                subType = ComplexTypeIcon.SubType.Daily;
                break;
            default:
                imageType = ComplexTypeIcon.ImageType.UITexture;
                subType = ComplexTypeIcon.SubType.Items;
                break;
        }
        complexIcon.SetData(info.Image, imageType, subType);

        var data = DB.DBManager.inst.DB_DailyActives.Get(currentActivyId);

        title.text = info.Name;
        // All labels and the lock are hidden first, so only the branch below decides what shows.
        NGUITools.SetActive(currentProgressValue.gameObject, false);
        NGUITools.SetActive(CompleteProgressValue.gameObject, false);
        NGUITools.SetActive(requireProgressValue.gameObject, false);
        NGUITools.SetActive(lockImage.gameObject, false);
        //活动锁
        if (info.UnlockLevel > CityManager.inst.mStronghold.mLevel)
        {//你的活动没有解锁
            // Same rule as the dialog's IsLock: the row is locked while the stronghold level is
            // below UnlockLevel.
            isLock = true;
            NGUITools.SetActive(lockImage.gameObject, true);
            NGUITools.SetActive(currentProgressValue.gameObject, false);
            NGUITools.SetActive(CompleteProgressValue.gameObject, false);
            NGUITools.SetActive(requireProgressValue.gameObject, true);
            GreyUtility.Grey(icon.gameObject);
            Dictionary<string, string> term = new Dictionary<string, string>();
            term.Add("num", info.UnlockLevel.ToString());
            requireProgressValue.text = I2.Loc.ScriptLocalization.GetWithPara("tavern_daily_rewards_unlock_requirement", term, true);
        }
        else
        {
            isLock = false;
            GreyUtility.Normal(icon.gameObject);
            float value = 0;
            int max = info.MaxScore;
            if (data != null)
            {//活动进度
                // Score earned is floor(Progress / Value * Score), capped at MaxScore. Progress 3,
                // Value 5 and Score 10 give 6, and with MaxScore 4 the row shows 4/4 on the
                // complete label.
                value = data.Progress * 1f / info.Value;
                value = value * info.Score;
                value = Mathf.Floor(value);
                if (value > max)
                {
                    value = max;
                }
            }
            // Without a record the row shows 0 against MaxScore. Exactly one of the two progress
            // labels is visible, and both carry the same text.
            NGUITools.SetActive(CompleteProgressValue.gameObject, value >= max);
            NGUITools.SetActive(currentProgressValue.gameObject, value < max);
            currentProgressValue.text = value.ToString() + "/" + max.ToString();
            CompleteProgressValue.text = value.ToString() + "/" + max.ToString();
        }
    }
}
