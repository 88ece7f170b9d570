/*
 * Loads the seven-day quest table into lookups by string ID and internal id, and lists the quests
 * of one tab with special quests first, each part ordered by Sequence. BuildDB must run before
 * lookups, and Clear nulls both maps.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ConfigActivitySevenDayQuestMain
{
    private readonly ConfigParse parse = new ConfigParse();
    private Dictionary<string, ActivitySevenDayQuestMainInfo> datas;
    private Dictionary<long, ActivitySevenDayQuestMainInfo> dicByInternalId;

    public void BuildDB(object res)
    {
        parse.Parse<ActivitySevenDayQuestMainInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
    }

    #region Interface
    public ActivitySevenDayQuestMainInfo GetData(long id)
    {
        if (dicByInternalId.ContainsKey(id))
            return dicByInternalId[id];
        return null;
    }

    public ActivitySevenDayQuestMainInfo GetData(string id)
    {
        if(datas.ContainsKey(id))
            return datas[id];

        return null;
    }

    /// <summary>
    /// Scans every row for the tab, so cost grows with the table; an unknown tab gives an empty
    /// list.
    /// </summary>
    public List<ActivitySevenDayQuestMainInfo> GetQuestsByTab(long tabId)
    {
        List<ActivitySevenDayQuestMainInfo> retList = new List<ActivitySevenDayQuestMainInfo>();
        foreach(var pair in datas)
        {
            if (pair.Value.Tab == tabId)
                retList.Add(pair.Value);
        }
        retList.Sort(SortQuestFunc);
        return retList;
    }

    /// <summary>
    /// Special quests sort before ordinary ones, and each group by Sequence: special 5, plain 1 and
    /// special 2 come out as special 2, special 5, plain 1.
    /// </summary>
    private static int SortQuestFunc(ActivitySevenDayQuestMainInfo x, ActivitySevenDayQuestMainInfo y)
    {
        if(x.IfSpecial && y.IfSpecial)
            return x.Sequence.CompareTo(y.Sequence);
        if (x.IfSpecial)
            return -1;
        if (y.IfSpecial)
            return 1;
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
