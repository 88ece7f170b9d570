/*
 * Shows the current group of quests. When shown, it reads the group quests from the quest database
 * and looks up their group from the first quest's config. It then fills the header labels and the
 * reward row and lays out one renderer per quest. While visible it redraws on every quest data
 * change, keeping the claim button and its glow tied to whether all group quests are complete.
 * Pressing claim closes this popup and opens a rewards popup whose claim and close callbacks both
 * ask the quest manager to claim the group.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using DB;

public class GroupQuestPopupV2 : Popup
{
	public UILabel title;
	public UILabel questName;
	public UILabel questDesc;
	public QuestRewardSlotEmpire rewardIcon;
	public UIGrid  rewardTabel;
	public GameObject normalBg;

	public UIScrollView scrollView;
	public UIButton claimButton;
	public GameObject claimButtonEffect ;


	public GroupQuestItemRenderer itemPrefab;
	public UITable itemGrid;
	public UIScrollView itemsScrollView;
	private bool _isDestroy = false;
	private List<GroupQuestItemRenderer> _items = new List<GroupQuestItemRenderer>();
	private List<QuestRewardSlotEmpire> _rewardItems = new List<QuestRewardSlotEmpire>();


	/// <summary>
	/// Group of the first listed quest, stored by UpdateUI and read when claiming so the reward
	/// popup shows that group's rank and rewards.
	/// </summary>
	private long groupId;
	/// <summary>
	/// Latches after the first CreateRewards call so later redraws reuse the existing reward slots
	/// instead of adding more.
	/// </summary>
	private bool isInit = false;

	public UISprite _icon;
	private void OnDestroy()
	{
		_isDestroy = true;
	}


	public void OnCloseHandler()
	{

		UIManager.inst.ClosePopup(ID);
	}

	public class Parameter : Popup.PopupParameter
	{
		
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// The background and the icon sprite both follow DoomPlanPayload.ShowIcon(); the
		// background is shown only when it returns false.
		if(normalBg != null)
		{
			Utils.SetActive(normalBg.gameObject, !DoomPlanPayload.Instance.ShowIcon());
		}
		if(_icon != null)
		{
			if(DoomPlanPayload.Instance.ShowIcon())
			{
				_icon.spriteName = "icon_group_quest";
			}else
			{
				_icon.spriteName = "icon_king_task_unlock";
			}
		}
	}

	public override void OnShow(UIControler.UIParameter orgParam)
	{
		// Draws first, then subscribes, so every later quest change redraws; OnHide removes the
		// same handler so a hidden popup stops redrawing.
		base.OnShow(orgParam);
		UpdateUI();
		DBManager.inst.DB_Quest.onDataChanged += OnDataChange;
	}

	public override void OnHide(UIControler.UIParameter orgParam)
	{
		base.OnHide(orgParam);
		DBManager.inst.DB_Quest.onDataChanged -=OnDataChange;
	}

	public override void OnClose(UIControler.UIParameter orgParam)
	{
		base.OnClose(orgParam);
		// Disposes every quest renderer and clears every reward slot, then empties both lists so
		// GetItem duplicates fresh renderers next time.
		for(int i = 0 ; i < _items.Count; i++)
		{
			_items[i].Dispose();
		}
		_items.Clear();

		for(int i = 0 ; i < _rewardItems.Count; i++)
		{
			_rewardItems[i].Clear();
		}
		_rewardItems.Clear();
	}
	/// <summary>
	/// Ignores which quest changed and recomputes the claim state and the whole list.
	/// </summary>
	private void OnDataChange(long questId)
	{
		claimButton.isEnabled = DBManager.inst.DB_Quest.IsGroupQuestsComplete();
		if (claimButtonEffect != null)
		{
			Utils.SetActive(claimButtonEffect, claimButton.isEnabled);
		}
		UpdateUI();
	}
	private void UpdateUI()
	{
		if(_icon != null)
		{
			if(DoomPlanPayload.Instance.ShowIcon())
			{
				_icon.spriteName = "icon_group_quest";
			}else
			{
				_icon.spriteName = "icon_king_task_unlock";
			}
		}

		// In debug test mode the button keeps its current enabled state rather than tracking group
		// completion.
		if (!Utils.IsDebugTest)
			claimButton.isEnabled = DBManager.inst.DB_Quest.IsGroupQuestsComplete();
		// The glow is looked up by child name under the claim button on every redraw; if it is
		// absent, the null check skips it.
		claimButtonEffect = Utils.FindChild (claimButton.gameObject, "fx_ui_Btn_Blue_Large");
		if (claimButtonEffect != null)
		{
			Utils.SetActive(claimButtonEffect, claimButton.isEnabled);
		}
		List<QuestData2> quests = DBManager.inst.DB_Quest.GroupQuests;
		// With no group quests nothing below runs, and the labels and list keep their previous
		// content.
		if(quests != null && quests.Count > 0)
		{

			// The header and rewards come from the first quest's config entry, and that quest's
			// group id is stored for the claim step.
			QuestInfo questInfo = ConfigManager.inst.DB_Quest.GetData(quests[0].QuestID);
			groupId = questInfo.groupId;
			QuestGroupInfo info = ConfigManager.inst.DB_QuestGroup.GetData((long)questInfo.groupId);

			title.text = info.RankDesc;
			questName.text = info.LocalName;
			questDesc.text = info.LocalDesc;
			CreateRewards(info.GetRewards());

			for(int i = 0 ; i < quests.Count; i ++)
			{
				QuestData2 quest = quests[i];
				// Reuses renderer i if it already exists, otherwise duplicates the prefab, so the
				// list grows to the largest quest count seen.
				GroupQuestItemRenderer item = GetItem(i);
				item.name = "quest_" + quest.Info.ID;
				item.UpdateUI(quest);
			}


			// Both layouts are repositioned after children are added or changed so the new entries
			// get placed.
			rewardTabel.Reposition();
			itemGrid.Reposition();

		}
	}

	/// <summary>
	/// The popup closes before the reward popup opens; the group is only claimed later, from the
	/// reward popup's callbacks.
	/// </summary>
	public void OnClaimGroupHandler()
	{
		QuestGroupInfo info = ConfigManager.inst.DB_QuestGroup.GetData(groupId);
		UIManager.inst.ClosePopup(ID);
		OnShowRewawrds();
	}

	private void OnShowRewawrds()
	{
		QuestGroupInfo info = ConfigManager.inst.DB_QuestGroup.GetData(groupId);
		var param = new GroupQuestRewardsPopup.Parameter();

		param.title = Utils.XLAT("id_uppercase_congrats");
		// The group's rank is shown as a Roman numeral inside the localized description.
		param.desc = Utils.XLAT("quest_first_badge_rewards_description", 0, Utils.GetRomaNumeralsBelowTen((int)info.Rank));
		param.rewards = info.GetRewards();
		// Claim and close both map to OnConfirm; GroupQuestRewardsPopup nulls its parameter after
		// the first callback, so claiming and then closing calls OnConfirm only once.
		param.onClaimHandler = OnConfirm;
		param.onCloseHandler = OnConfirm;
		UIManager.inst.OpenPopup("GroupQuest/GroupQuestRewardItemDetailPopup", param);
	}

	private void OnConfirm()
	{
		PlayerData.inst.QuestManager.ClaimGroupQuestV2();
	}
	/// <summary>
	/// Index -1 (the default) or any index past the list always creates a new renderer parented
	/// under itemGrid and appends it.
	/// </summary>
	private GroupQuestItemRenderer GetItem(int index = -1)
	{
		if(index > -1 && _items.Count > index)
		{
			return _items[index];
		}
		GameObject go = Utils.DuplicateGOB(itemPrefab.gameObject, itemGrid.transform);
		GroupQuestItemRenderer renderer = go.GetComponent<GroupQuestItemRenderer>();
		_items.Add(renderer);
		Utils.SetActive(go, true);
		return renderer;
	}

	private QuestRewardSlotEmpire GetRewardItem()
	{
		GameObject go = Utils.DuplicateGOB(rewardIcon.gameObject, rewardTabel.transform);
		QuestRewardSlotEmpire renderer = go.GetComponent<QuestRewardSlotEmpire>();
		_rewardItems.Add(renderer);
		Utils.SetActive(go, true);
		return renderer;
	}

	private void CreateRewards(List<QuestReward> rewards)
	{
		if(!isInit)
		{
			isInit = true;
			for(int i = 0 ; i < rewards.Count; i++)
			{
				QuestReward reward = rewards[i];
				QuestRewardSlotEmpire item = GetRewardItem();
				item.Setup(reward);
			}
		}
	}
}
