/*
 * One reward-tier chest on the daily dialog's progress bar. SetData uses the tier's required score
 * and whether the chest was already opened to choose a greyed closed box, an opened box, or a
 * closed box with its looping effect. It also records the resulting effect state, so
 * ShowChestEffect can return to it after HideChestEffect. Clicking calls onShowHandler, then opens
 * the reward-list popup and hands it onCloseHandler.
 */
using DB;
using System;
using UI;
using UnityEngine;

public class DailyActivyChest : MonoBehaviour
{
    public UI2DSprite openBox;
    public UI2DSprite closeBox;
    public GameObject effect;
    /// <summary>
    /// Tier id stored by SetData. Refresh and the reward popup use it to find the tier again.
    /// </summary>
    long id;
    public Action onCloseHandler;
    public Action onShowHandler;
    /// <summary>
    /// Whether the effect was active after the last SetData. ShowChestEffect restores this state
    /// instead of forcing the effect on.
    /// </summary>
    bool effectShow;

    public void SetScale(float scale = 1f)
    {
        if (effect != null)
        {
            // Only the first ParticleSystem found under the effect is scaled. AddMissingComponent
            // reuses a ParticleScaler that is already present, so repeated calls only update the
            // scale.
            ParticleSystem p = effect.gameObject.GetComponentInChildren<ParticleSystem>();
            if (p != null)
            {
                ParticleScaler ps = NGUITools.AddMissingComponent<ParticleScaler>(p.gameObject);
                ps.particleScale = scale;
            }
        }
    }

    public void SetData(DailyActiveRewardInfo info)
    {
        id = info.internalId;
        // Both boxes are hidden first, so the branch below decides which one shows.
        NGUITools.SetActive(closeBox.gameObject, false);
        NGUITools.SetActive(openBox.gameObject, false);
        //比较积分
        if (info.RequrieScore > DBManager.inst.DB_DailyActives.CurrentPoint)
        {
            // Points below the requirement, for example 40 against 60, give a greyed closed box
            // with no effect.
            if (effect != null)
            {
                NGUITools.SetActive(effect, false);
            }
            NGUITools.SetActive(closeBox.gameObject, true);
            GreyUtility.Grey(gameObject);     
        }
        else
        {
            // A reached tier shows the open box once it has been claimed. Otherwise the closed box
            // is shown in normal colour with its effect active.
            if (DBManager.inst.DB_DailyActives.IsHadOpen(info.internalId))
            {
                if (effect != null)
                {
                    NGUITools.SetActive(effect, false);
                }
                NGUITools.SetActive(openBox.gameObject, true);
            }
            else
            {
                NGUITools.SetActive(closeBox.gameObject, true);        
                if (effect != null)
                {
                    NGUITools.SetActive(effect, true);
                }
                GreyUtility.Normal(gameObject);
            }
        }

        if (effect != null)
        {
            effectShow = effect.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// 隐藏宝箱的持续特效
    /// </summary>
    public void HideChestEffect()
    {
        if (effect != null)
        {
            NGUITools.SetActive(effect, false);
        }
    }

    /// <summary>
    /// 显示宝箱的持续特效
    /// </summary>
    public void ShowChestEffect()
    {
        if (effect != null)
        {
            NGUITools.SetActive(effect,effectShow);
            // Every child ParticleSystem is played again after the effect is re-activated.
            ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();
            foreach (var s in systems)
            { s.Play(); }
        }
    }

    public void Clear()
    {
        // Drops the dialog's callbacks before the dialog destroys this chest.
        onCloseHandler = null;
        onShowHandler = null;
    }

    public void Refresh()
    {
        DailyActiveRewardInfo info = ConfigManager.inst.DB_DailyActivies.GetDailyActiveRewardInfo(id);
        if(info != null)
        {
            SetData(info);
        }
        
    }
		
	public void DisplayRewawrdItem()
	{
        //第一步 告诉父类关闭持续特效
        if (onShowHandler != null)
        {
            onShowHandler();
        }
        //第二步 打开奖励弹框
        DailyActiveRewardListPopup.Parameter parameter = new DailyActiveRewardListPopup.Parameter();
        parameter.reward_id = id;
        // The close handler travels with the popup parameter, so the dialog restores chest effects
        // when the reward list closes.
        parameter.onCloseHandler = onCloseHandler;
        UIManager.inst.OpenPopup("DailyActivy/DailyActivyRewardPopUp", parameter);
	}
}
