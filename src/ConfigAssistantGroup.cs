/*
 * Copies all assistant group rows and keeps those whose typeId matches, giving an empty list when
 * none do.
 */
using System.Collections.Generic;

public class ConfigAssistantGroup : ConfigTable<AssistantGroupInfo>
{
    public List<AssistantGroupInfo> GetInfoListByTypeId(long typeId)
    {
        return new List<AssistantGroupInfo>(datas.Values).FindAll(x => x.typeId == typeId);
    }
}
