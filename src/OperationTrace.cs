/*
 * Builds analytics events for clicks, page opens and closes, rank rewards, and shop item views and
 * purchases. Each public method fills a Hashtable and hands it to TraceAction, which adds the
 * client version, serializes the table to JSON and sends it through IxnelixBi. Click helpers build
 * area ids from ClickArea prefixes, and page events are filtered by allPageNeedTrace.
 * PreviousClickedArea is the only shared state: each click stores its area id and every other
 * event clears it, so an open_page event reports a click only when that click was the last event
 * traced.
 */
using Ixnelix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class OperationTrace
{
	/// <summary>
	/// Matched as substrings of the page id; Unity appends "(Clone)" to the names of instantiated
	/// objects, so a page id taken from such an object's name matches.
	/// </summary>
	public static List<string> allPageNeedTrace = new List<string>
	{
		"VipBaseDlg(Clone)",
		"GetMoreResDlg(Clone)",
		"IAPStoreDialog(Clone)",
		"IAPStoreMonthlyDisountDlg(Clone)",
		"IAPRecommendedPackageDialog(Clone)",
		"ActivityMainDlg(Clone)",
		"MonthCardPopupB(Clone)",
		"SubscibePopup(Clone)",
		"SignPopup(Clone)",
		"IAPDailyRechargePopup(Clone)",
		"SecondAnniversarySignPopup(Clone)",
		"ActivityCalendarDlg(Clone)",
		"TimeLimitedGoalDlg(Clone)",
		"MerlinMysteryStorePopup(Clone)",
		"MonthCardPurchasePopup(Clone)"
	};

	private static string PreviousClickedArea = string.Empty;

	public static void TraceClickCircleMenu(string key)
	{
		// For example, key "Attack" is sent as area_id "CircleMenu_Attack".
		TraceClick(string.Format("{0}{1}", ClickArea.ClickCircleMenuPrefix, key));
	}

	public static void TraceClickCityBuilding(string buildingType)
	{
		TraceClick(string.Format("{0}{1}", ClickArea.ClickBuildingPrefix, buildingType));
	}

	public static void TraceClickGetMoreButton(string clickFrom)
	{
		if (Utils.IsIAPStoreEnabled)
		{
			TraceClick(string.Format("{0}{1}", ClickArea.ClickGetMoreButtonPrefix, clickFrom));
		}
	}

	public static void TraceRank(string rankId, Hashtable rewardData)
	{
		Debug.Log(string.Format("OperationTrace::TraceRank({0}, {1})", rankId, rewardData.ToString()));
		Hashtable hashtable = new Hashtable();
		hashtable["rank_id"] = rankId;
		hashtable["rank_order"] = rewardData;
		TraceAction("rank_detail", hashtable);
	}

	public static void TraceClick(string areaId, Hashtable appendParameter = null)
	{
		Debug.Log(string.Format("OperationTrace::TraceClick({0})", areaId));
		// The caller's table is reused and modified. TraceAction calls Add on it for
		// client_version, so a table that already holds that key throws.
		Hashtable hashtable = appendParameter ?? new Hashtable();
		hashtable["area_id"] = areaId;
		TraceAction("click_area", hashtable);
	}

	public static bool NeedTraceBI(string pageId)
	{
		// Substring test in list order that stops at the first match; a null pageId throws.
		foreach (string value in allPageNeedTrace)
		{
			if (pageId.Contains(value))
			{
				return true;
			}
		}
		return false;
	}

	public static void TraceOpenPage(string pageId, bool autoOpen, string additiveParameter)
	{
		if (!NeedTraceBI(pageId))
		{
			return;
		}
		Debug.Log(string.Format("OperationTrace::TraceOpenPage({0}, {1})", pageId, autoOpen));
		Hashtable hashtable = new Hashtable();
		hashtable["page_id"] = pageId;
		// The flag is sent as 1 or 0 rather than as a boolean.
		hashtable["auto_open"] = ((!autoOpen) ? 0 : 1);
		hashtable["parameter"] = additiveParameter;
		// The only event that asks TraceAction to attach the previous click area.
		TraceAction("open_page", hashtable, true);
	}

	public static void TraceClosePage(string pageId, bool autoOpen)
	{
		if (!NeedTraceBI(pageId))
		{
			return;
		}
		Debug.Log(string.Format("OperationTrace::TraceClosePage({0}, {1})", pageId, autoOpen));
		Hashtable hashtable = new Hashtable();
		hashtable["page_id"] = pageId;
		hashtable["auto_open"] = ((!autoOpen) ? 0 : 1);
		TraceAction("close_page", hashtable);
	}

	public static void TraceViewShopItemDetail(string page, string packageId, int packageOrder, int totalPackageCount, double price, bool isSubscribe, double discount, long remainTime, long leftCount, long maxCount)
	{
		Debug.Log(string.Format("OperationTrace::TraceViewShopItemDetail({0},{1},{2},{3},{4},{5},{6},{7})", page, packageId, packageOrder, totalPackageCount, price, isSubscribe, discount, remainTime));
		Hashtable hashtable = new Hashtable();
		hashtable["page_id"] = page;
		hashtable["package_id"] = packageId;
		hashtable["package_order"] = packageOrder;
		hashtable["total_package_count"] = totalPackageCount;
		hashtable["price"] = price;
		hashtable["is_subscriber"] = ((!isSubscribe) ? 0 : 1);
		hashtable["discount"] = discount;
		hashtable["remain_time"] = remainTime;
		hashtable["payment_wrapper"] = IxnelixPayment.Instance.WrapperName;
		hashtable["left_count"] = leftCount;
		hashtable["max_count"] = maxCount;
		TraceAction("view_shop_item_detail", hashtable);
	}

	public static void TraceBuyShopItem(string page, string packageId, int packageOrder, int totalPackageCount, double price, bool isSubscribe, double discount, long remainTime, long leftCount, long maxCount)
	{
		Hashtable hashtable = new Hashtable();
		hashtable["page_id"] = page;
		hashtable["package_id"] = packageId;
		hashtable["package_order"] = packageOrder;
		hashtable["total_package_count"] = totalPackageCount;
		hashtable["price"] = price;
		hashtable["is_subscriber"] = ((!isSubscribe) ? 0 : 1);
		hashtable["discount"] = discount;
		hashtable["remain_time"] = remainTime;
		hashtable["payment_wrapper"] = IxnelixPayment.Instance.WrapperName;
		hashtable["left_count"] = leftCount;
		hashtable["max_count"] = maxCount;
		TraceAction("buy_shop_item", hashtable);
	}

	private static void TraceAction(string action, Hashtable parameter, bool recordPrevious = false)
	{
		if (recordPrevious)
		{
			// Add, unlike the indexer, throws if the key is already present.
			parameter.Add("pre_click_area", PreviousClickedArea);
		}
		parameter.Add("client_version", NativeManager.inst.AppMajorVersion);
		string data = Utils.Object2Json(parameter);
		IxnelixBi.Instance.TraceAction(action, data);
		// The update happens after sending, so the current event carries the value left by the
		// event before it.
		if (action == "click_area")
		{
			PreviousClickedArea = parameter["area_id"].ToString();
		}
		else
		{
			PreviousClickedArea = string.Empty;
		}
		Debug.Log(action + ":" + data);
	}
}
