/*
 * Collects every altar summon reward row of one group into a new list.
 */
using System.Collections.Generic;

public class ConfigAltarSummonRewardMain : ConfigTable<ConfigAltarSummonRewardInfo>
{
    public List<ConfigAltarSummonRewardInfo> GetRewardPoolByGroupId(string groupId)
    {
        List<ConfigAltarSummonRewardInfo> list = new List<ConfigAltarSummonRewardInfo>();
        foreach (ConfigAltarSummonRewardInfo info in datas.Values)
        {
            // This is an ordinal string comparison, so an unknown group gives an empty list.
            if (info.groupId == groupId)
            {
                list.Add(info);
            }
        }
        return list;
    }
}
