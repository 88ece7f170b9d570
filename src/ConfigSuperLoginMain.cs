/*
 * Collects every super-login row whose group string equals the given group into a new list, in
 * dictionary order; a group with no rows yields an empty list, not null.
 */
using System.Collections.Generic;

public class ConfigSuperLoginMain : ConfigTable<SuperLoginMainInfo>
{
    public List<SuperLoginMainInfo> GetSuperLoginMainInfoListByGroup(string group)
    {
        List<SuperLoginMainInfo> list = new List<SuperLoginMainInfo>();
        foreach (SuperLoginMainInfo info in datas.Values)
        {
            if (info.group == group)
            {
                list.Add(info);
            }
        }
        return list;
    }
}
