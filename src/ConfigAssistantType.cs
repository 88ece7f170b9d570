/*
 * Returns all assistant types in a new list sorted ascending by internalId, so the order is stable
 * across loads.
 */
using System.Collections.Generic;

public class ConfigAssistantType : ConfigTable<AssistantTypeInfo>
{
    public List<AssistantTypeInfo> GetInfoList()
    {
        List<AssistantTypeInfo> list = new List<AssistantTypeInfo>(datas.Values);
        list.Sort((a, b) => a.internalId.CompareTo(b.internalId));
        return list;
    }
}
