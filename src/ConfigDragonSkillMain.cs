/*
 * Reads dragon skill rows from the base table, either a single row by internalId or all the rows
 * of one group.
 */
using System.Collections.Generic;

public class ConfigDragonSkillMain : ConfigTable<ConfigDragonSkillMainInfo>
{
    public ConfigDragonSkillMainInfo GetSkillMainInfo(long internalId)
    {
        return GetData(internalId);
    }

    public List<ConfigDragonSkillMainInfo> GetSkillMainInfosofGroup(int groupId)
    {
        List<ConfigDragonSkillMainInfo> infos = new List<ConfigDragonSkillMainInfo>();
        foreach (ConfigDragonSkillMainInfo info in datas.Values)
        {
            // The int group id is compared against the long group_id, and the result is empty when
            // no row matches.
            if (info.group_id == groupId)
            {
                infos.Add(info);
            }
        }
        return infos;
    }
}
