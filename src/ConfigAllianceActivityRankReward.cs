/*
 * Loads the alliance activity rank reward table and serves rank reward lookups for an activity id,
 * where id 0 selects the rows GetTotalRewardInfos returns. Every query scans all rows:
 * GetRewardInfo finds the band holding a rank, and the list methods return bands ordered by
 * MinRank.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ConfigAllianceActivityRankReward
{
    /// <summary>
    /// This map is public, unlike the internal-id map.
    /// </summary>
    public Dictionary<string, AllianceActivityRankRewardInfo> datas;
    Dictionary<long, AllianceActivityRankRewardInfo> dicByInternalId;
    ConfigParse parse = new ConfigParse();

    /// <summary>
    /// Build the DB.
    /// </summary>
    /// <param name='res'>
    /// Result.
    /// </param>
    public void BuildDB(object res)
    {
        parse.Parse<AllianceActivityRankRewardInfo,string>(res as Hashtable, "ID", out datas,out dicByInternalId);
    }

    /// <summary>
    /// Gets the reward info.
    /// </summary>
    /// <returns>
    /// 联盟战，战力排行奖励和联盟贡献榜数据在同一个表中，联盟贡献榜数据使用时ActivityMainSubInfo_ID==0
    /// </returns>
    /// <param name='activity_id'>
    /// Activity_id.
    /// </param>
    /// <param name='rank'>
    /// Rank.
    /// </param>
    public AllianceActivityRankRewardInfo GetRewardInfo(long activity_id,int rank)
    {
        // Takes the first row, in enumeration order, whose activity matches and whose inclusive
        // band holds the rank: a band 4 to 10 matches ranks 4 and 10 but not 11; no match gives
        // null.
        foreach (var info in datas.Values)
        {
            if(info == null)
                continue;
            if(info.ActivityMainSubInfo_ID == activity_id)
            {
                if(rank >= info.MinRank && rank <= info.MaxRank)
                {
                    return info;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the same rows as GetRewardInfos(0): those with activity id 0, ascending by MinRank.
    /// </summary>
    public List<AllianceActivityRankRewardInfo> GetTotalRewardInfos()
    {
        List<AllianceActivityRankRewardInfo> ret = new List<AllianceActivityRankRewardInfo>();
        foreach (var info in datas.Values)
        {
            if(info == null)
                continue;
            if(info.ActivityMainSubInfo_ID== 0)
            {
                ret.Add(info);
            }
        }
        ret.Sort((AllianceActivityRankRewardInfo x,AllianceActivityRankRewardInfo y) => {
            return x.MinRank.CompareTo(y.MinRank);
        });
        return ret;
    }

    /// <summary>
    /// An unknown activity gives an empty list; null rows are skipped.
    /// </summary>
    public List<AllianceActivityRankRewardInfo> GetRewardInfos(long activity_id)
    {
        List<AllianceActivityRankRewardInfo> ret = new List<AllianceActivityRankRewardInfo>();
        foreach (var info in datas.Values)
        {
            if(info == null)
                continue;
            if(info.ActivityMainSubInfo_ID == activity_id)
            {
                    ret.Add(info);
            }
        }
        ret.Sort((AllianceActivityRankRewardInfo x,AllianceActivityRankRewardInfo y) => {
            return x.MinRank.CompareTo(y.MinRank);
        });
        return ret;
    }

    #region Interface
    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <returns>
    /// The data.
    /// </returns>
    /// <param name='id'>
    /// Identifier.
    /// </param>
    public AllianceActivityRankRewardInfo GetData(long id)
    {
        // Both GetData overloads return null for a missing key, but throw if called before
        // BuildDB.
        if (dicByInternalId.ContainsKey(id))
            return dicByInternalId[id];
        return null;
    }

    public AllianceActivityRankRewardInfo GetData(string id)
    {
        if (datas.ContainsKey(id))
            return datas[id];
        return null;
    }
    #endregion
}
