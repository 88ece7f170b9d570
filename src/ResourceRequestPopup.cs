/*
 * Lets the player ask the alliance for the resource type named in the Parameter's scourceType:
 * "food", "wood", "ore" or "silver". OnOpen reads that type's single-request maximum from game
 * config, sets the icon and name, and initialises the bar from 1 to the maximum; each bar change
 * updates currentCount. Send posts class and amount to the "Alliance:askForTradeHelp" port. Only
 * on success, and only if a callback was given, is the result passed on to the opener's callback
 * and the popup closed.
 */
using System;
using System.Collections;
using UnityEngine;
using UI;

public class ResourceRequestPopup : Popup
{
	public UILabel title;
	public UISprite resourceIcon;
	public UILabel resourceNameLabel;
	public UILabel requestCount;
	public UILabel totalCount;
	public StandardProgressBar progressBar;
	public UIInput input;

	private long maxCount;
	private long currentCount;
	private long foodRequestMax;
	private long woodRequestMax;
	private long oreReqeuestMax;
	private long silverReqeustMax;

	private string type;
	private string iconName;
	private string resourceName;
	private Action<bool, object> requestCallbackEvent;

	public override void OnOpen (UIControler.UIParameter orgParam = null)
	{
		base.OnOpen (orgParam);

		// Without a parameter nothing is bound or initialised.
		if (null == orgParam)
		{
			return;
		}

		Parameter parameter = orgParam as Parameter;
		type = parameter.scourceType;
		requestCallbackEvent = parameter.RequestCallbackEvent;

		// Removed in OnClose, so each open and close pair leaves no subscription behind.
		progressBar.onValueChanged += OnProgressBarValueChanged;

		InitDatas();
		UpdateUI();
	}

	public override void OnClose (UIControler.UIParameter orgParam)
	{
		base.OnClose (orgParam);

		progressBar.onValueChanged -= OnProgressBarValueChanged;
	}

	private void InitDatas()
	{
		// A missing config key leaves that maximum at its current value, which is 0 on a new
		// instance.
		GameConfigInfo foodConfig = ConfigManager.inst.DB_GameConfig.GetData("marketplace_food_single_request_max");
		if (null != foodConfig)
		{
			foodRequestMax = foodConfig.ValueLong;
		}
		
		GameConfigInfo woodConfig = ConfigManager.inst.DB_GameConfig.GetData("marketplace_wood_single_request_max");
		if (null != woodConfig)
		{
			woodRequestMax = woodConfig.ValueLong;
		}
		
		GameConfigInfo oreConfig = ConfigManager.inst.DB_GameConfig.GetData("marketplace_ore_single_request_max");
		if (null != oreConfig)
		{
			oreReqeuestMax = oreConfig.ValueLong;
		}

		GameConfigInfo silverConfig = ConfigManager.inst.DB_GameConfig.GetData("marketplace_silver_single_request_max");
		if (null != silverConfig)
		{
			silverReqeustMax = silverConfig.ValueLong;
		}

		// A type outside the four cases leaves maxCount, iconName and resourceName as they were.
		switch (type)
		{
			case "food":
				maxCount = foodRequestMax;
				iconName = "food_icon";
				resourceName = "id_food";
				break;
			case "wood":
				maxCount = woodRequestMax;
				iconName = "wood_icon";
				resourceName = "id_wood";
				break;
			case "ore":
				maxCount = oreReqeuestMax;
				iconName = "ore_icon";
				resourceName = "id_ore";
				break;
			case "silver":
				maxCount = silverReqeustMax;
				iconName = "silver_icon";
				resourceName = "id_silver";
				break;
		}

		// The bar range starts at 1 and ends at the selected type's maximum.
		progressBar.Init(1, maxCount);
	}

	private void UpdateUI()
	{
		title.text = Utils.XLAT("marketplace_resource_needs_name");
		requestCount.text = Utils.XLAT("marketplace_item_trade_request_quantity_status");
		resourceNameLabel.text = Utils.XLAT(resourceName);
		// The maximum is shown in shortened thousands form.
		totalCount.text = string.Format("/{0}", Utils.FormatShortThousandsLong(maxCount));
		resourceIcon.spriteName = iconName;
	}

	public void OnSendBtnClicked()
	{
		Hashtable hashTable = new Hashtable();
		hashTable["class"] = type;
		hashTable["amount"] = currentCount;
		MessageHub.inst.GetPortByAction("Alliance:askForTradeHelp").SendRequest(hashTable, OnRequestCallback);
	}

	void OnRequestCallback(bool ret, object data)
	{
		// On failure, or with no callback set, the popup stays open.
		if (ret && null != requestCallbackEvent)
		{
			requestCallbackEvent(ret, data);
			OnCloseBtnClicked ();
		}
	}

	private void OnProgressBarValueChanged(long count)
	{
		if (count > maxCount)
		{
			count = maxCount;
		}

		currentCount = count;
	}

	public void OnCloseBtnClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}

	public class Parameter : Popup.PopupParameter
	{
		public string scourceType;
		public Action<bool, object> RequestCallbackEvent;
	}
}
