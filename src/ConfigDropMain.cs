/*
 * Gathers every drop row whose DropGroupId equals the given id into a new list, which is empty
 * when none match.
 */
using System.Collections.Generic;

public class ConfigDropMain : ConfigTable<DropMainData>
{
    public List<DropMainData> GetDropMainDataListByDropGroupId(long dropGroupId)
    {
        List<DropMainData> list = new List<DropMainData>();
        foreach (DropMainData data in datas.Values)
        {
            if (data.DropGroupId == dropGroupId)
            {
                list.Add(data);
            }
        }
        return list;
    }
}
