/*
 * Returns a fresh list of assistant rows that share the given sortId, possibly empty.
 */
using System.Collections.Generic;

public class ConfigAssistantMain : ConfigTable<AssistantMainInfo>
{
    public List<AssistantMainInfo> GetInfoListBySortId(long sortId)
    {
        return new List<AssistantMainInfo>(datas.Values).FindAll(x => x.sortId == sortId);
    }
}
