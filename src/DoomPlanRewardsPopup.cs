#if CG_DOOMSDAY
using System;
using System.Collections.Generic;
using System.Collections;
using I2.Loc;
using DB;
using UI;
using UnityEngine;

public class DoomPlanRewardsPopup : Popup
{
	public UITable table;
	public Icon itemTemplate;
    public Icon dropItemTemplate;
	public UILabel title;
	public UIButton claimBt;
	public UILabel status;
	public GameObject closeChest;
	public GameObject openChest;

	private const int LOW_CHANCE = 1;
	private const int LOWER_CHANCE = 2;
	private const int MEDIUM_CHANCE = 3;
	private const int HIGHER_CHANCE = 4;
	private const int HIGH_CHANCE = 5;
	private const int DEFINITE_CHANCE = 6;


	public UITable container;
    private Parameter _parameter;
    private System.Action _OnClaimAction;
	private HubPort _port;

    private List<Icon> _icons = new List<Icon>();
    private List<string> _subItems = new List<string>();
	private Dictionary<string, long> _minCounts = new Dictionary<string, long>();
	private Dictionary<string, long> _maxCounts = new Dictionary<string, long>();
	private Dictionary<string, int> _chanceDict = new Dictionary<string, int>();

	public class Parameter : Popup.PopupParameter
    {
		public string itemId = string.Empty;
		public string title = string.Empty;
		public bool canClaim;
		public bool isOver;
		public string claimAction = string.Empty;
		public Hashtable param;
		public Action onClaimCallback;
    }

	public override void OnOpen(UIControler.UIParameter orgParam)
    {
        base.OnOpen(orgParam);

        _parameter = orgParam as Parameter;

		if (!string.IsNullOrEmpty(_parameter.claimAction))
		{
			_port = MessageHub.inst.GetPortByAction(_parameter.claimAction);
			_port.AddEvent(ClaimCallback);
		}

        UpdateUI();
    }

	public override void OnClose(UIControler.UIParameter orgParam)
    {
        base.OnClose(orgParam);

		if (_port != null)
		{
			_port.RemoveEvent(ClaimCallback);
			_port = null;
		}

        Dispose();
    }

	private void ClaimCallback(object payload)
	{
		Hashtable data = payload as Hashtable;
		if (data != null && data.ContainsKey("items"))
		{
			RewardsCollectionAnimator.Instance.Clear();
			Hashtable items = data["items"] as Hashtable;
			if (items != null)
			{
				IEnumerator keys = items.Keys.GetEnumerator();
				while (keys.MoveNext())
				{
					string key = keys.Current.ToString();
					string val = items[keys.Current].ToString();

					long itemId = 0;
					long itemCnt = 0;
					DatabaseTools.UpdateData(key, ref itemId);
					DatabaseTools.UpdateData(val, ref itemCnt);

					if (itemId > 0 && itemCnt > 0)
					{
						ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);

						ItemRewardInfo.Data rid = new ItemRewardInfo.Data();
						rid.count = itemCnt;
						rid.icon = info.ImagePath;
						RewardsCollectionAnimator.Instance.items.Add(rid);
					}
				}
				RewardsCollectionAnimator.Instance.CollectItems(false);
			}
		}

		if (_parameter.onClaimCallback != null)
		{
			_parameter.onClaimCallback();
		}

		OnCloseHandler();
	}

	public void OnCloseHandler()
	{
		UIManager.inst.ClosePopup(ID);
	}

	private void UpdateUI()
	{
		Init();

		title.text = _parameter.title;

		Utils.SetActive(claimBt.gameObject, !_parameter.isOver);
		Utils.SetActive(status.gameObject, _parameter.isOver);
		if (closeChest != null)
			Utils.SetActive(closeChest, !_parameter.isOver);
		if (openChest != null)
			Utils.SetActive(openChest, _parameter.isOver);

		if (_subItems == null || _subItems.Count == 0)
			return;

		CreateItems();
	}

	public void OnClaimBtPress()
	{
		if(!_parameter.canClaim)
		{
			string str = Utils.XLAT("toast_doomsday_not_finished");
			UIManager.inst.toast.Show(str);
			return;
		}

		if (_port != null)
		{
			_port.SendRequest(_parameter.param);
		}
	}

    private void Dispose()
	{
		for(int i = 0; i < _icons.Count; i ++)
		{
			_icons[i].Dispose();
		}

		_icons.Clear();
	}

	private void CreateItems()
	{
		for(int i = 0 ; i < _subItems.Count ; i ++)
		{
			IconData iconData = GetIconData(_subItems[i]);
			if (iconData != null)
			{
				Icon icon = GetItem();
				icon.StartAutoTip();
				icon.StopAutoFillName();
				icon.FeedData(iconData);
			}
		}
		table.Reposition();
    }

	private GameObject GetContainer()
	{
		return table.gameObject;
    }

	private Icon GetItem()
	{
		GameObject container = GetContainer();

		ItemStaticInfo parent = ConfigManager.inst.DB_Items.GetItem(_parameter.itemId);
		GameObject pickBoxItemGo = null;
		if (parent.Type == ItemBag.ItemType.altar_summon)
		{
			pickBoxItemGo = Utils.DuplicateGOB(dropItemTemplate.gameObject, container.transform);
		}
		else
		{
			pickBoxItemGo = Utils.DuplicateGOB(itemTemplate.gameObject, container.transform);
		}
		pickBoxItemGo.SetActive(true);

		Icon itemIcon = pickBoxItemGo.GetComponent<Icon>();
		itemIcon.StopAutoFillName();
		_icons.Add(itemIcon);
		return itemIcon;
	}

	private IconData GetIconData(string key)
	{
		string[] split = key.Split('|'); ;
		long itemID = 0;
		if (split.Length > 0)
		{
			long.TryParse(split[0], out itemID);
		}

		if (itemID > 0)
		{
			long min = _minCounts[key];
			ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemID);
			string desc = GetItemDesc(itemID, key);
			IconData iconData = new IconData(info.ImagePath, desc, min.ToString());
			iconData.Data = itemID;
			return iconData;
        }

		return null;
    }

	private string GetDropChanceDesc(int type)
	{
		string desc = string.Empty;
		switch(type)
		{
		case LOW_CHANCE:
			desc = Utils.XLAT("item_chest_low_chance_name");
			break;
		case LOWER_CHANCE:
			desc = Utils.XLAT("item_chest_lower_chance_name");
			break;
		case MEDIUM_CHANCE:
			desc = Utils.XLAT("item_chest_medium_chance_name");
			break;
		case HIGHER_CHANCE:
			desc = Utils.XLAT("item_chest_higher_chance_name");
			break;
		case HIGH_CHANCE:
			desc = Utils.XLAT("item_chest_high_chance_name");
			break;
		case DEFINITE_CHANCE:
			desc = Utils.XLAT("item_chest_definite_chance_name");
			break;
		}
		return desc;
	}

	private string GetItemDesc(long itemId, string key)
	{
		ItemStaticInfo parent = ConfigManager.inst.DB_Items.GetItem(_parameter.itemId);
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(itemId);
		string color = EquipmentConst.QULITY_HEX_COLOR_MAP[info.Quality];

		if (!_subItems.Contains(key))
			return string.Empty;
		
		string desc = string.Empty;
		string itemName = "[" + color + "]" + info.LocName + "[-]";

		switch (parent.Type)
        {
			case ItemBag.ItemType.chest:
				long min = _minCounts[key];
				long max = _maxCounts[key];
				string chanceDesc = GetDropChanceDesc(_chanceDict[key]);
				if(min != max)
				{
					desc = Utils.XLAT("item_chest_results_description", 0, chanceDesc, 1, min, 2, max, 3, itemName);
				}else
				{
					desc = Utils.XLAT("item_chest_results_2_description", 0, chanceDesc, 1, min, 2, itemName);
				}
				break;
			case ItemBag.ItemType.altar_summon:
				desc = info.LocName;
				break;
        }

		return desc;
	}

	private string GetKey(long itemId, string extra = "")
	{
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(_parameter.itemId);
		ItemBag.ItemType type = info.Type;
		switch (type)
		{
		case ItemBag.ItemType.chest:
			return itemId + "|" + extra;
		default:
			return itemId + string.Empty;
		}
	}

	private List<string> FindDrop(string id)
	{
		List<string> dropItemIds = new List<string>();
		DropGroupData dropGroup = ConfigManager.inst.DB_DropGroup.GetByUniqueId(id);
		if (dropGroup != null)
		{
			List<DropMainData> itemList = ConfigManager.inst.DB_DropMain.GetDropMainDataListByDropGroupId(dropGroup.internalId);
			if(itemList != null)
			{
				for (int i = 0; i < itemList.Count; i++)
				{
					if (itemList[i].ChanceMagnitude > 0)
					{
						long itemID = itemList[i].ItemId;
						string key = GetKey(itemID, itemList[i].internalId.ToString());
						if (!dropItemIds.Contains(key))
						{
							dropItemIds.Add(key);
							_minCounts.Add(key, itemList[i].MinValue);
							_maxCounts.Add(key, itemList[i].MaxValue);
							_chanceDict.Add(key, itemList[i].ChanceMagnitude);
                        }
					}
				}
			}
			
		}
		dropItemIds.Sort(SortItem);

		return dropItemIds;
    }


	private void Init()
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(_parameter.itemId);
        string desc = string.Empty;

		_subItems.Clear();
		_minCounts.Clear();
		_maxCounts.Clear();
		_chanceDict.Clear();

        switch (info.Type)
        {
			case ItemBag.ItemType.chest:
				{
					List<string> itemIds = FindDrop(info.Param1);
					for (int i = 0; i < itemIds.Count; i++)
					{
						_subItems.Add(itemIds[i]);
					}

					itemIds = FindDrop(info.Param2);
					for (int i = 0; i < itemIds.Count; i++)
					{
						_subItems.Add(itemIds[i]);
					}

					itemIds = FindDrop(info.Param3);
					for (int i = 0; i < itemIds.Count; i++)
					{
						_subItems.Add(itemIds[i]);
					}
				}
				break;
			case ItemBag.ItemType.altar_summon:
				{
					List<ConfigAltarSummonRewardInfo> items = ConfigManager.inst.DB_ConfigAltarSummonRewardMain.GetRewardPoolByGroupId(info.Param1);
					if (items != null)
					{
						for (int i = 0; i < items.Count; i++)
						{
							long itemId = items[i].itemId;
							string key = GetKey(itemId);
							if (!_subItems.Contains(key))
							{
								_subItems.Add(key);
								_minCounts.Add(key, items[i].itemCount);
								_maxCounts.Add(key, items[i].itemCount);
							}
						}
					}

					_subItems.Sort(SortItem2);
					_subItems.Reverse();
				}
				break;
        }
	}

	private int SortItem2(string a, string b)
	{
		long id1 = 0, id2 = 0;
		long.TryParse(a, out id1);
        long.TryParse(b, out id2);
		if (id1 > 0 && id2 > 0)
		{
			ItemStaticInfo t1 = ConfigManager.inst.DB_Items.GetItem(id1);
			ItemStaticInfo t2 = ConfigManager.inst.DB_Items.GetItem(id2);
			if (t1 != null && t2 != null)
			{
				return t1.Quality.CompareTo(t2.Quality);
			}
		}
		return a.CompareTo(b);
	}

	private int SortItem(string a, string b)
	{
		if (_chanceDict.ContainsKey(a) && _chanceDict.ContainsKey(b))
			return _chanceDict[a].CompareTo(_chanceDict[b]);
		return a.CompareTo(b);
    }

	private string GetItemDesc()
	{
		ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(_parameter.itemId);
		string desc = string.Empty;

		switch (info.Type)
		{
			case ItemBag.ItemType.chest:
				desc = Utils.XLAT("item_chest_contents_description");
				break;
			case ItemBag.ItemType.altar_summon:
				List<ConfigAltarSummonRewardInfo> items = ConfigManager.inst.DB_ConfigAltarSummonRewardMain.GetRewardPoolByGroupId(info.Param1);
				if (items != null)
				{
					desc = Utils.XLAT("item_chest_random_results_description", 0, info.Param2);
				}
				break;
		}

		return desc;
	}

}
#endif
