/*
 * Looks up rows of the seven-day login reward table held by the ConfigTable base, matching on
 * activity group and day.
 */
using System.Collections.Generic;

/// <summary>
/// Config activity_seven_day_login_reward.
/// </summary>
public class ConfigActivitySevenDayLoginReward : ConfigTable<ConfigActivitySevenDayLoginRewardInfo>
{
	/// <summary>
	/// Scans linearly and returns the first row that matches both group and day, or null when none
	/// does.
	/// </summary>
	public ConfigActivitySevenDayLoginRewardInfo GetDataByDay(long groupId, long day)
	{
		foreach (ConfigActivitySevenDayLoginRewardInfo info in datas.Values)
		{
			if (info.ActivityGroup == groupId && info.Day == day)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a new list, which is empty when no row belongs to the group.
	/// </summary>
	public List<ConfigActivitySevenDayLoginRewardInfo> GetListByGroupId(long groupId)
	{
		List<ConfigActivitySevenDayLoginRewardInfo> list = new List<ConfigActivitySevenDayLoginRewardInfo>();
		foreach (ConfigActivitySevenDayLoginRewardInfo info in datas.Values)
		{
			if (info.ActivityGroup == groupId)
			{
				list.Add(info);
			}
		}
		return list;
	}
}
