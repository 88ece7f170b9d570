/*
 * Shows one market place entry as an icon with the amount still outstanding, ItemNum minus
 * ReceiveNum. Clicks are reported through ItemSelectEvent, and Select only toggles the highlight
 * object.
 */
using System;
using UnityEngine;
using DB;

public class SendItemRender : MonoBehaviour
{
	public MutualAidItemIconRender iconRender;
	public GameObject selected;

	public Action<SendItemRender> ItemSelectEvent;

	private long itemId;
	private MarketPlaceData marketData;


	public MarketPlaceData MarketData
	{
		get
		{
			return marketData;
		}
	}

	public bool Select
	{
		set
		{
			Utils.SetActive(selected, value);
		}
	}

	public void SetData(MarketPlaceData marketData)
	{
		this.marketData = marketData;
		this.itemId = marketData.ItemId;
		// Example: 10 requested and 3 received shows 7; the difference is cast to int.
		iconRender.SetData(itemId, (int)(marketData.ItemNum - marketData.ReceiveNum));
	}

	public void OnItemClicked()
	{
		if (null != ItemSelectEvent)
		{
			ItemSelectEvent(this);
		}
	}
}
