/*
 * Loads the seven-day quest chest table into two lookups, by string ID and by internal id, and
 * answers per-group queries for the ordinary chests, sorted by required activity points, and for a
 * final chest. BuildDB must run before any query, and Clear nulls both lookups, so queries after
 * Clear throw until the next BuildDB.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Config activity_seven_day_quest_chest.
/// </summary>
public class ConfigActivitySevenDayQuestChest
{
    private readonly ConfigParse parse = new ConfigParse();
    private Dictionary<string, ConfigActivitySevenDayQuestChestInfo> datas;
    private Dictionary<long, ConfigActivitySevenDayQuestChestInfo> dicByInternalId;

    /// <summary>
    /// Build the DB.
    /// </summary>
    /// <param name='res'>
    /// Result.
    /// </param>
    public void BuildDB(object res)
    {
        parse.Parse<ConfigActivitySevenDayQuestChestInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <returns>
    /// The data.
    /// </returns>
    /// <param name='id'>
    /// Identifier.
    /// </param>
    public ConfigActivitySevenDayQuestChestInfo GetData(long id)
    {
        if (dicByInternalId.ContainsKey(id))
            return dicByInternalId[id];
        return null;
    }

    public ConfigActivitySevenDayQuestChestInfo GetData(string id)
    {
        if(datas.ContainsKey(id))
            return datas[id];

        return null;
    }

    /// <summary>
    /// Scans every row, keeping those of the group that are not final chests, then orders them by
    /// ActivityPointReq ascending; rows with equal requirements keep no guaranteed order.
    /// </summary>
    public List<ConfigActivitySevenDayQuestChestInfo> GetNormalChestList(long groupId)
    {
        List<ConfigActivitySevenDayQuestChestInfo> retList = new List<ConfigActivitySevenDayQuestChestInfo>();
        foreach(var pair in datas)
        {
            if ((pair.Value.ActivityGroup == groupId) && (!pair.Value.IfFinalChest))
                retList.Add(pair.Value);
        }
        retList.Sort(ChestSortFunc);
        return retList;
    }

    private static int ChestSortFunc(ConfigActivitySevenDayQuestChestInfo x, ConfigActivitySevenDayQuestChestInfo y)
    {
        return x.ActivityPointReq.CompareTo(y.ActivityPointReq);
    }

    /// <summary>
    /// Returns the first final chest of the group in dictionary enumeration order, or null when the
    /// group has none.
    /// </summary>
    public ConfigActivitySevenDayQuestChestInfo GetFinalChest(long groupId)
    {
        foreach(var pair in datas)
        {
            if ((pair.Value.ActivityGroup == groupId) && pair.Value.IfFinalChest)
                return pair.Value;
        }
        return null;
    }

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
