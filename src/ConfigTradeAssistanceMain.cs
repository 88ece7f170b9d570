/*
 * Gathers every trade-assistance row whose groupId equals the given id into a fresh list; an
 * unknown group gives an empty list rather than null.
 */
using System.Collections.Generic;

public class ConfigTradeAssistanceMain : ConfigTable<TradeAssistanceMainInfo>
{
    public List<TradeAssistanceMainInfo> GetByGroupId(long groupId)
    {
        List<TradeAssistanceMainInfo> list = new List<TradeAssistanceMainInfo>();
        foreach (TradeAssistanceMainInfo info in datas.Values)
        {
            if (info.groupId == groupId)
            {
                list.Add(info);
            }
        }
        return list;
    }
}
