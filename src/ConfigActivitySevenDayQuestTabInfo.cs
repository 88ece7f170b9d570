/*
 * Config row for one seven-day quest tab: the activity group and open day it belongs to, its
 * description and its display sequence.
 */
using UnityEngine;

public class ConfigActivitySevenDayQuestTabInfo
{
	public long internalId;
	[Config(Name = "id")]
	public string ID;
	[Config(Name = "activity_group")]
	public long ActivityGroup;
	[Config(Name = "open_day")]
	public long OpenDay;
	[Config(Name = "description")]
	public string Description;
	[Config(Name = "sequence")]
	public long Sequence;
}
