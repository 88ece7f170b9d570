/*
 * Loads the seven-day quest tab table into lookups by string ID and internal id, and returns the
 * tabs that open on a given day of an activity group in Sequence order. Both maps are null before
 * BuildDB and after Clear, so queries then throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfigActivitySevenDayQuestTab
{
    private readonly ConfigParse parse = new ConfigParse();
    private Dictionary<string, ConfigActivitySevenDayQuestTabInfo> datas;
    private Dictionary<long, ConfigActivitySevenDayQuestTabInfo> dicByInternalId;

    public void BuildDB(object res)
    {
        parse.Parse<ConfigActivitySevenDayQuestTabInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
    }

    #region Interface
    public ConfigActivitySevenDayQuestTabInfo GetData(long id)
    {
        if (dicByInternalId.ContainsKey(id))
            return dicByInternalId[id];
        return null;
    }

    public ConfigActivitySevenDayQuestTabInfo GetData(string id)
    {
        if(datas.ContainsKey(id))
            return datas[id];

        return null;
    }

    /// <summary>
    /// Keeps rows whose ActivityGroup and OpenDay both equal the arguments; with no match the
    /// result is empty, not null, and it is sorted ascending by Sequence.
    /// </summary>
    public List<ConfigActivitySevenDayQuestTabInfo> GetTabs(long groupId, long dayIndex)
    {
        List<ConfigActivitySevenDayQuestTabInfo> retList = new List<ConfigActivitySevenDayQuestTabInfo>();
        foreach(var pair in datas)
        {
            if ((pair.Value.ActivityGroup == groupId) && (pair.Value.OpenDay == dayIndex))
                retList.Add(pair.Value);
        }
        retList.Sort(SortTabsFunc);
        return retList;
    }

    /// <summary>
    /// Ties in Sequence leave the relative order of those tabs unspecified.
    /// </summary>
    private static int SortTabsFunc(ConfigActivitySevenDayQuestTabInfo x, ConfigActivitySevenDayQuestTabInfo y)
    {
        return x.Sequence.CompareTo(y.Sequence);
    }
    #endregion
    public void Clear()
    {
        if(datas != null)
        {
            datas.Clear();
            datas = null;
        }

        if(dicByInternalId != null)
        {
            dicByInternalId.Clear();
            dicByInternalId = null;
        }
    }
}
