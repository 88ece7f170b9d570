/*
 * Builds one reward item per reward of the chosen daily chest, in sorted order, under a grid, and
 * titles the popup with the chest's required score. OnShow creates the items from the parameter's
 * reward id. OnHide clears them, empties the list and then runs the caller's close handler.
 * OnCloseHandler closes the popup by its ID through the UI manager.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

/// <summary>
/// The rewards of one daily chest, from the chest's row of the reward config.
/// </summary>
public class DailyActiveRewardListPopup : Popup
{
    public class Parameter : PopupParameter
    {
        public long reward_id;
        public Action onCloseHandler;
    }

    public UILabel title;
    public UIGrid grid;
    public DailyActivyRewardItem itemPrefab;
    private List<DailyActivyRewardItem> items = new List<DailyActivyRewardItem>();
    private Action onCloseHandler;

    public override void OnShow(UIControler.UIParameter orgParam)
    {
        base.OnShow(orgParam);
        // Any other parameter type casts to null and the next line throws, so callers must pass
        // this popup's Parameter.
        Parameter param = orgParam as Parameter;
        onCloseHandler = param.onCloseHandler;
        DailyActiveRewardInfo info = ConfigManager.inst.DB_DailyActivies.GetDailyActiveRewardInfo(param.reward_id);
        title.text = Utils.XLAT("tavern_daily_rewards_chest_title", 0, info.RequrieScore);
        foreach (Reward.RewardsValuePair reward in info.Rewards.GetRewardsBySort())
        {
            var go = NGUITools.AddChild(grid.gameObject, itemPrefab.gameObject);
            NGUITools.SetActive(go, true);
            var item = go.GetComponent<DailyActivyRewardItem>();
            item.SetItem(reward.internalID, reward.value);
            items.Add(item);
        }
        // Reposition lays out the children added in the loop above, so the new items take their
        // places in the grid.
        grid.Reposition();
    }

    public override void OnHide(UIControler.UIParameter orgParam)
    {
        base.OnHide(orgParam);
        // Items are cleared and the list is emptied before the handler runs, so a later OnShow
        // starts from an empty list.
        for (var i = 0; i < items.Count; i++)
        {
            items[i].Clear();
        }
        items.Clear();
        if (onCloseHandler != null)
        {
            onCloseHandler();
        }
    }

    public void OnCloseHandler()
    {
        UIManager.inst.ClosePopup(ID);
    }
}
