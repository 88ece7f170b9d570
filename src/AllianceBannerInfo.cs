/*
 * Config row for one alliance banner; its level field is read from the priority key.
 */
using UnityEngine;

public class AllianceBannerInfo
{
	public long internalId;
	[Config(Name = "id")]
	public string id;
	[Config(Name = "type")]
	public int type;
	[Config(Name = "banner_id")]
	public int bannerId;
	[Config(Name = "icon")]
	public string icon;
	[Config(Name = "prestige")]
	public long prestige;
	[Config(Name = "priority")]
	public int level;
}
