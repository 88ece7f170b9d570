/*
 * Drives the item-request page for one trade assistance group. ShowContent builds a selectable row
 * for each TradeAssistanceMain entry of the group, and the right side shows the chosen item's
 * details, a quantity bar and the send and cancel buttons. State comes from
 * memberData.memberGoods: if a group entry there is flagged IsRequesting, the page enters
 * requesting mode, preselects that item and masks the other rows. Quantity is limited by the
 * group's requestWeight minus the weight already recorded, divided by the item's weight. Market
 * place DB events refresh memberData and redraw the details, and Dispose destroys the rows and
 * unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DB;
using UI;
using I2.Loc;

public class RequestPageRender : MonoBehaviour
{
	public UILabel leftTitle;
	public UILabel rightTitle;
	public UITable table;
	public UIScrollView scrollView;
	public GameObject goodsTemplate;
	public UILabel selectDes;
	public GameObject  itemDetails;
	public UIButton sendBtn;
	public UIButton cancelBtn;
	
	public ItemIconRenderer iconRight;
	public UILabel itemNameRight;
	public UILabel itemCountRight;
	public UILabel itemRequestCount;
	public UILabel leftDes;
	public StandardProgressBar progressBar;
	public UILabel totalCount;
	public UILabel inputLable;
	public UILabel requestState;
	public ItemIconRenderer emptyIcon;
	public UILabel weightPerItem;

	private TradeAssistanceGroupInfo groupInfo;
	private List<TradeAssistanceMainInfo> mainList; 
	private List<GoodsItemRender> renderList = new List<GoodsItemRender>();
	private GoodsItemRender currentSelected;
	private MutualAidMemberData memberData;

	/// <summary>
	/// Group weight still free before the bar's current quantity is taken off.
	/// </summary>
	private long leftMaxWeight;

	/// <summary>
	/// Largest quantity of the selected item that fits in leftMaxWeight; it is the bar's upper
	/// bound and the clamp for currentCount.
	/// </summary>
	private long maxCount;
	private long currentCount;
	private long requestedCount;
	private bool hasGoodsInRequesting;
	/// <summary>
	/// When set, the next UpdateItemDetails restarts the bar at the new maximum and then clears the
	/// flag.
	/// </summary>
	private bool firstInit;

	public void ShowContent(TradeAssistanceGroupInfo groupInfo, MutualAidMemberData memberData)
	{
		// Both arguments are needed; if either is null the page keeps its previous content and
		// handlers.
		if (null == groupInfo || null == memberData)
		{
			return;
		}

		this.groupInfo = groupInfo;
		this.memberData = memberData;
		// Cleared before ClearData destroys the rows, so no reference to a destroyed row is kept
		// and the next selection takes the first-selection branch.
		currentSelected = null;

		ClearData();
		mainList = ConfigManager.inst.DB_TradeAssistanceMain.GetByGroupId(groupInfo.internalId);
		InitGoods();
		UpdateUI();

		// Removing before adding keeps a single subscription per event across repeated ShowContent
		// calls.
		RemoveEventHandler();
		AddEventHandler();

		hasGoodsInRequesting = IsRequestingInGroup(groupInfo.internalId);

		// If no row matches the requesting item, render is null, and OnItemSelectHandler returns
		// with nothing selected and the panel unchanged.
		if (hasGoodsInRequesting)
		{
			GoodsItemRender render = GetRequestingItem();
			SelectSpecifiedItem(render);
		}
		else
		{
			ClearContent();
		}
	}

	void AddEventHandler()
	{
		progressBar.onValueChanged += OnProgressBarValueChanged;

		DBManager.inst.DB_MarketPlace.onDataUpdate += OnMarketDBChanged;
		DBManager.inst.DB_MarketPlace.onDataChanged += OnMarketDBChanged;
	}

	void RemoveEventHandler()
	{
		progressBar.onValueChanged -= OnProgressBarValueChanged;

		DBManager.inst.DB_MarketPlace.onDataUpdate -= OnMarketDBChanged;
		DBManager.inst.DB_MarketPlace.onDataChanged -= OnMarketDBChanged;
	}

	void OnMarketDBChanged(MarketPlaceDataKey dataKey)
	{
		// Replaces the member's goods with the latest entries; hasSendRequest is true only when
		// there is at least one entry and MutualAidPayload reports it as requesting.
		List<MarketPlaceData> PlayerMarketPlaceDatas = DBManager.inst.DB_MarketPlace.GetMarketPlaceDatas(memberData.memberData.uid);
		memberData.memberGoods = PlayerMarketPlaceDatas;
		memberData.hasSendRequest = PlayerMarketPlaceDatas.Count <= 0 ? false : (MutualAidPayload.Instance.IsRequesting(PlayerMarketPlaceDatas) ? true : false);

		hasGoodsInRequesting = IsRequestingInGroup(groupInfo.internalId);

		// With no selection there are no details to redraw, so only the flags are refreshed.
		if (null == currentSelected)
		{
			return;
		}

		// The remaining weight may have changed, so the bar is restarted at the recomputed
		// maximum.
		firstInit = true;
		UpdateItemDetails();
	}

	void UpdateUI()
	{
		leftTitle.text = Utils.XLAT("marketplace_item_trade_choose_items_title");
		rightTitle.text = groupInfo.LocTitle;
	}

	/// <summary>
	/// True as soon as one entry of the group is flagged IsRequesting.
	/// </summary>
	bool IsRequestingInGroup(long groupId)
	{
		bool ret = false;
		
		List<MarketPlaceData> marketPlaceDatas = memberData.memberGoods;
		
		for (int i = 0; i < marketPlaceDatas.Count; i++)
		{
			if (marketPlaceDatas[i].DataKey.GroupId == groupId && marketPlaceDatas[i].IsRequesting)
			{
				ret = true;
				break;
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Returns the ItemNum of the first requesting entry in the group, or 0 when there is none.
	/// </summary>
	long GetRequestedItemCount(long groupId)
	{
		long ret = 0;

		List<MarketPlaceData> marketPlaceDatas = memberData.memberGoods;
		
		for (int i = 0; i < marketPlaceDatas.Count; i++)
		{
			if (marketPlaceDatas[i].DataKey.GroupId == groupId && marketPlaceDatas[i].IsRequesting)
			{
				ret = marketPlaceDatas[i].ItemNum;
				break;
			}
		}
		
		return ret;

	}

	/// <summary>
	/// Matches the first requesting entry in the group, as IsRequestingInGroup does; the result is
	/// null when no render has that item id.
	/// </summary>
	GoodsItemRender GetRequestingItem()
	{
		GoodsItemRender ret = null;
		
		List<MarketPlaceData> marketPlaceDatas = memberData.memberGoods;
		
		for (int i = 0; i < marketPlaceDatas.Count; i++)
		{
			if (marketPlaceDatas[i].DataKey.GroupId == groupInfo.internalId && marketPlaceDatas[i].IsRequesting)
			{
				ret = GetByItemId(marketPlaceDatas[i].ItemId);
				break;
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Returns the first row whose MainInfo.itemId matches, or null.
	/// </summary>
	GoodsItemRender GetByItemId(long itemId)
	{
		GoodsItemRender ret = null;

		for (int i = 0; i < renderList.Count; i++)
		{
			if (renderList[i].MainInfo.itemId == itemId)
			{
				ret = renderList[i];
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Empty state: prompt text and placeholder icon, no details, and a visible but disabled send
	/// button.
	/// </summary>
	void ClearContent()
	{
		selectDes.gameObject.SetActive(true);
		selectDes.text = Utils.XLAT("marketplace_item_trade_left_choose_description");
		itemDetails.gameObject.SetActive(false);
		requestState.gameObject.SetActive(false);
		emptyIcon.gameObject.SetActive(true);
		cancelBtn.gameObject.SetActive(false);
		sendBtn.gameObject.SetActive(true);
		sendBtn.isEnabled = false;
	}

	public void Dispose()
	{
		ClearData();
		RemoveEventHandler();
	}

	void InitGoods()
	{
		for (int i = 0; i < mainList.Count; i++)
		{
			GameObject goodsItem = GameObject.Instantiate(goodsTemplate);
			goodsItem.transform.parent = table.transform;
			goodsItem.transform.localPosition = Vector3.zero;
			goodsItem.transform.localScale = Vector3.one;
			goodsItem.SetActive(true);
			GoodsItemRender render = goodsItem.GetComponent<GoodsItemRender>();
			// ClearData removes this subscription before it destroys the row.
			render.ItemSelectEvent += OnItemSelectHandler;
			render.FeedData(mainList[i]);
			renderList.Add(render);
		}

		table.Reposition();
		scrollView.ResetPosition();
	}

	void SelectSpecifiedItem(GoodsItemRender render)
	{
		OnItemSelectHandler(render);
	}

	void OnItemSelectHandler(GoodsItemRender render)
	{
		// First selection, or a switch that deselects the old row; clicking the selected row again
		// returns with no redraw.
		if (null == currentSelected && null != render)
		{
			currentSelected = render;
			currentSelected.Select = true;
		}
		else if (render != currentSelected)
		{
			currentSelected.Select = false;
			currentSelected = render;
			currentSelected.Select = true;
		}
		else
		{
			return;
		}

		if (null == currentSelected)
		{
			return;
		}

		selectDes.gameObject.SetActive(false);
		itemDetails.gameObject.SetActive(true);
		sendBtn.gameObject.SetActive(true);
		cancelBtn.gameObject.SetActive(false);
		requestState.gameObject.SetActive(false);
		progressBar.gameObject.SetActive(true);
		totalCount.gameObject.SetActive(true);
		emptyIcon.gameObject.SetActive(false);

		sendBtn.isEnabled = true;

		// Makes UpdateItemDetails restart the bar from 0 with this item's maximum.
		firstInit = true;
		UpdateItemDetails();
	}

	void RefreshLeftWeightDes(long currentLeft)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("0", groupInfo.LocTitle);
		param.Add("1", currentLeft.ToString());
		param.Add("2", groupInfo.requestWeight.ToString());
		
		leftDes.text = ScriptLocalization.GetWithPara("marketplace_item_trade_category_remaining_status", param, true);	
	}

	void UpdateItemDetails()
	{
		// Update left des
		leftMaxWeight = groupInfo.requestWeight - CalRequestedWeight();
		RefreshLeftWeightDes(leftMaxWeight);

		iconRight.SetData(currentSelected.MainInfo.itemId, string.Empty, false);
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(currentSelected.MainInfo.itemId);
		itemNameRight.text = info.LocName;

		// Example: requestWeight 100 with 40 already recorded gives leftMaxWeight 60; an item
		// weight of 7 gives 60 / 7 = 8.57, floored to 8.
		maxCount = Utils.FloorToLong(leftMaxWeight * 1d / currentSelected.MainInfo.weight);
		itemCountRight.text = Utils.XLAT("marketplace_item_trade_request_quantity_status");
		totalCount.text = string.Format("/{0}", maxCount);

		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("0", currentSelected.MainInfo.weight.ToString());
		weightPerItem.text = ScriptLocalization.GetWithPara("marketplace_item_trade_weight", param, true);
		
		if (firstInit)
		{
			InitProgressBar(maxCount);
			firstInit = false;
		}

		// Requesting mode hides the bar and send button, shows the requested ItemNum, and masks
		// every row except the selected one.
		if (hasGoodsInRequesting)
		{
			HideRequestPart(true);
			Utils.SetActive(itemCountRight.gameObject, false);
			Utils.SetActive(itemRequestCount.gameObject, true);

			requestedCount = GetRequestedItemCount(groupInfo.internalId);
			itemRequestCount.text = string.Format("{0}{1}", Utils.XLAT("marketplace_item_trade_request_quantity_status"), requestedCount);
			RefreshGoodsState(currentSelected);
		}
		else
		{
			Utils.SetActive(itemCountRight.gameObject, true);
			Utils.SetActive(itemRequestCount.gameObject, false);
		}

		// currentCount is whatever the bar last reported, so a change of item alone does not reset
		// it.
		if (currentCount > 0)
		{
			sendBtn.isEnabled = true;
		}
		else
		{
			sendBtn.isEnabled = false;
		}
	}

	long CalRequestedWeight()
	{
		long requestedWeight = 0;
		
		// Takes RequestWeigth from the first entry of this group, whether it is requesting or not;
		// 0 when the member has none.
		for (int i = 0; i < memberData.memberGoods.Count; i++)
		{
			if (memberData.memberGoods[i].DataKey.GroupId == groupInfo.internalId)
			{
				requestedWeight = memberData.memberGoods[i].RequestWeigth;
				break;
			}
		}
		
		return requestedWeight;
	}

	void InitProgressBar(long maxCount)
	{
		progressBar.Init(0, maxCount);
	}

	void OnProgressBarValueChanged(long count)
	{
		long value = 0;
		// The count argument is not used; the quantity is read from the input label, and text that
		// does not parse gives 0.
		long.TryParse(inputLable.text, out value);

		if (value > maxCount)
		{
			value = maxCount;
		}

		currentCount = value;

		if (value > 0)
		{
			sendBtn.isEnabled = true;
		}
		else
		{
			sendBtn.isEnabled = false;
		}

		// Example: leftMaxWeight 60, weight 7 and quantity 5 show 60 - 35 = 25 remaining.
		long currentLeft = leftMaxWeight;
		currentLeft -= currentSelected.MainInfo.weight * currentCount;
		RefreshLeftWeightDes(currentLeft);
	}

	public void OnRequestBtnClicked()
	{
		if (null == currentSelected)
		{
			return;
		}

		// Clamped again because UpdateItemDetails may have lowered maxCount after the bar last
		// reported a value.
		if (currentCount > maxCount)
		{
			currentCount = maxCount;
		}
		Hashtable postData = new Hashtable();
		postData["item_id"] = currentSelected.MainInfo.itemId;
		postData["item_num"] = currentCount;

		MutualAidPayload.Instance.RequestMarketPlace(postData, OnRequestCallback);
	}

	public void OnCancelBtnClicked()
	{
		MessageBoxWith2Buttons.Parameter p = new MessageBoxWith2Buttons.Parameter();
		p.title = Utils.XLAT("id_uppercase_confirm");
		p.yes = Utils.XLAT("id_uppercase_okay");
		p.no = Utils.XLAT("id_uppercase_cancel");
		p.content = Utils.XLAT("marketplace_item_trade_delete_request_description");
		p.noCallback = null;
		// Reads currentSelected when the player confirms, not when the box was opened.
		p.yesCallback = delegate()
			{
				Hashtable postData = new Hashtable();
				postData["item_id"] = currentSelected.MainInfo.itemId;

				MutualAidPayload.Instance.CancelMarketPlaceRequest(postData, OnCancelCallback);
			};
		
		UIManager.inst.OpenPopup("MessageBoxWith2Buttons", p);
	}

	void OnRequestCallback(bool ret, object data)
	{
		if (ret)
		{
			// Unity's overloaded == makes this true once the component is destroyed, so a late
			// reply does not touch destroyed widgets.
			if (null == this)
			{
				return;
			}

			// Enters requesting mode: send, bar and total are hidden, cancel and the status are
			// shown, and the other rows are masked.
			HideRequestPart(true);
			RefreshGoodsState(currentSelected);
			Utils.SetActive(itemCountRight.gameObject, false);
			Utils.SetActive(itemRequestCount.gameObject, true);
			itemRequestCount.text = string.Format("{0}{1}", Utils.XLAT("marketplace_item_trade_request_quantity_status"), requestedCount);
			requestState.text = Utils.XLAT("marketplace_item_trade_requesting_status");
		}
	}

	void OnCancelCallback(bool ret, object data)
	{
		if (ret)
		{
			if (null == this)
			{
				return;
			}

			// After the cancel, all rows are unmasked and the send controls come back.
			ReSelectableAllGoods();
			HideRequestPart(false);
		}
	}

	void RefreshGoodsState(GoodsItemRender currentSelect)
	{
		for (int i = 0; i < renderList.Count; i++)
		{
			if (renderList[i] == currentSelect)
			{
				renderList[i].ShowMask(false);
			}
			else
			{
				renderList[i].ShowMask(true);
			}
		}
	}

	void ReSelectableAllGoods()
	{
		for (int i = 0; i < renderList.Count; i++)
		{
			renderList[i].ShowMask(false);
		}
	}

	void HideRequestPart(bool show)
	{
		// true hides send, the bar and the total and shows cancel and the requesting status; false
		// does the reverse.
		sendBtn.gameObject.SetActive(!show);
		cancelBtn.gameObject.SetActive(show);
		requestState.gameObject.SetActive(show);
		if (show)
		{
			requestState.text = Utils.XLAT("marketplace_item_trade_requesting_status");
		}
		totalCount.gameObject.SetActive(!show);
		progressBar.gameObject.SetActive(!show);
	}

	void ClearData()
	{
		for (int i = 0; i < renderList.Count; i++)
		{
			// Detached and deactivated first, since Unity's Destroy only takes effect later in the
			// frame and the table would still count the row.
			renderList[i].transform.parent = null;
			renderList[i].gameObject.SetActive(false);
			renderList[i].ItemSelectEvent -= OnItemSelectHandler;
			GameObject.Destroy(renderList[i].gameObject);
		}

		renderList.Clear();
		
		if (null != mainList)
		{
			mainList.Clear();
			mainList = null;
		}
	}
}
