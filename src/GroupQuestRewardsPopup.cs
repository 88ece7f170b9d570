/*
 * Shows a list of rewards with a title and description passed in through Parameter, and reports
 * the outcome through two callbacks. The OK button fires the claim callback and then closes.
 * Closing fires the close callback only if no callback has fired yet, because each firing clears
 * the stored parameter.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;

public class GroupQuestRewardsPopup : Popup
{
	public QuestRewardSlotEmpire rewardIcon;
	public UIGrid  rewardTabel;
	public UIScrollView scrollView;
	public UIButton claimButton;
	public UILabel title;
	public UILabel tip;



	public class Parameter : Popup.PopupParameter
	{
		public List<QuestReward> rewards;
		public System.Action onCloseHandler;
		public System.Action onClaimHandler;
		public string title = string.Empty;
		public string desc = string.Empty;
	}
	private Parameter _param;
	private void UpdateUI()
	{
		CreateRewards(_param.rewards);
		title.text = _param.title;	
		tip.text = _param.desc;
	}

	public override void OnOpen(UIControler.UIParameter orgParam = null)
	{
		base.OnOpen(orgParam);
		// Expects a Parameter; UpdateUI reads its rewards and texts immediately.
		_param = orgParam as Parameter;
		UpdateUI();
	}

	public override void OnClose(UIControler.UIParameter orgParam = null)
	{
		base.OnClose(orgParam);
		InvokeCloseHandler();
	}

	private void InvokeCloseHandler()
	{
		if(_param != null && _param.onCloseHandler != null)
		{
			_param.onCloseHandler.Invoke();
			_param = null;
		}
	}

	public void OnOkButtonPress()
	{
		if(_param != null && _param.onClaimHandler != null)
		{
			_param.onClaimHandler.Invoke();
			_param = null;
		}
		OnCloseHandler();
	}

	public void OnCloseHandler()
	{
		UIManager.inst.ClosePopup(ID);
	}

	/// <summary>
	/// Slots are not kept in a list here, so each CreateRewards call adds one new slot per reward.
	/// </summary>
	private QuestRewardSlotEmpire GetRewardItem()
	{
		GameObject go = Utils.DuplicateGOB(rewardIcon.gameObject, rewardTabel.transform);
		QuestRewardSlotEmpire renderer = go.GetComponent<QuestRewardSlotEmpire>();
		Utils.SetActive(go, true);
		return renderer;
	}

	private void CreateRewards(List<QuestReward> rewards)
	{
			for(int i = 0 ; i < rewards.Count; i++)
			{
				QuestReward reward = rewards[i];
				QuestRewardSlotEmpire item = GetRewardItem();
				item.Setup(reward);
			}
	}
}
