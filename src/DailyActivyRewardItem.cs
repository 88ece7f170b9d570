/*
 * One reward entry showing an icon and an "X count" label. Each setter fills the label and makes
 * exactly one of the texture icon and the sprite icon visible. SetItem also loads the item's
 * texture and background, and Clear releases the texture built through BuilderFactory.
 */
using UnityEngine;

public class DailyActivyRewardItem : MonoBehaviour {
	public UITexture itemIcon;
	public UITexture background;
	public UISprite resourceIcon;
	public UILabel count;
	/// <summary>
	/// Set only by SetItem and read by OnShowTip, so the other setters leave the previous item id
	/// in place.
	/// </summary>
	long _itemId;

	public void OnShowTip()
	{
		Utils.ShowItemTip(_itemId,transform);
	}

	public void SetItem(long itemId,int count)
	{
		_itemId = itemId;
		ItemStaticInfo item = ConfigManager.inst.DB_Items.GetItem(itemId);
		// Item counts are shown without formatting, while the other setters add thousands
		// separators.
		this.count.text = "X " + count.ToString();
		BuilderFactory.Instance.HandyBuild(itemIcon, item.ImagePath,null,true,false);
		Utils.SetItemBackground(background,itemId);
		NGUITools.SetActive(resourceIcon.gameObject, false);
		NGUITools.SetActive(itemIcon.gameObject, true);
	}

	public void SetResource(string resourcName,int count)
	{
		this.count.text = "X " +  Utils.FormatThousands(count.ToString());
		resourceIcon.spriteName = Utils.GetResoureSpriteName(resourcName);
		NGUITools.SetActive(resourceIcon.gameObject, true);
		NGUITools.SetActive(itemIcon.gameObject, false);
	}

	public void SetDragonEXP(int count)
	{
		this.count.text = "X " + Utils.FormatThousands(count.ToString());
		string dragonIcon = string.Empty;
		BuilderFactory.Instance.HandyBuild(itemIcon, dragonIcon, null, true, false);
		NGUITools.SetActive(resourceIcon.gameObject, false);
		NGUITools.SetActive(itemIcon.gameObject, true);
	}

	public void SetLordEXP(int count)
	{
		this.count.text = "X " + Utils.FormatThousands(count.ToString());
		resourceIcon.spriteName = "icon_player_profile_exp";
		NGUITools.SetActive(resourceIcon.gameObject, true);
		NGUITools.SetActive(itemIcon.gameObject, false);
	}

	public void Clear()
	{
		BuilderFactory.Instance.Release(itemIcon);
	}
}
