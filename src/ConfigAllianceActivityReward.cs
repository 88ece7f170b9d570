using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ConfigAllianceActivityReward
{
    Dictionary<string, AllianceActivityReward> datas;
    Dictionary<long, AllianceActivityReward> dicByInternalId;

    /// <summary>
    /// 根据MainSub的internalID索引
    /// </summary>
    Dictionary<long, AllianceActivityReward> dicByMainInternalID;
    ConfigParse parse = new ConfigParse();
    /// <summary>
    /// Build the DB.
    /// </summary>
    /// <param name='res'>
    /// Result.
    /// </param>
    public void BuildDB(object res)
    {
        parse.Parse<AllianceActivityReward, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
        dicByMainInternalID = null;
        rewardInfoMap = null;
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
    public AllianceActivityReward GetData(long id)
    {
        if (dicByInternalId.ContainsKey(id))
            return dicByInternalId[id];
        return null;
    }

    public AllianceActivityReward GetData(string id)
    {
        if (datas.ContainsKey(id))
            return datas[id];
        return null;
    }

    /// <summary>
    /// With one row per alliance level of a sub activity, the row with the highest internal id is
    /// kept; an absent id gives null.
    /// </summary>
    public AllianceActivityReward GetDataByMainInternalID(long internalID)
    {
        if (dicByMainInternalID == null)
        {
            dicByMainInternalID = new Dictionary<long, AllianceActivityReward>();
            foreach (KeyValuePair<long, AllianceActivityReward> item in dicByInternalId)
            {
                dicByMainInternalID[item.Value.ActivityMainSubInfo_ID] = item.Value;
            }
        }
        AllianceActivityReward reward = null;
        dicByMainInternalID.TryGetValue(internalID, out reward);
        return reward;
    }

    /// <summary>
    /// 根据ID和等级查询神殿当前奖励
    /// </summary>
    /// <returns>The current step reward.</returns>
    /// <param name="id">Identifier.</param>
    /// <param name="lev">Level.</param>
    public AllianceActivityReward GetCurrentStepReward(long id, long lev)
    {
        AllianceActivitySubInfo info = ConfigManager.inst.DB_AllianceActivityMainSub.GetData(id);
        foreach (var item in dicByInternalId.Values)
        {
            if (item == null)
                continue;
            if (item.ActivityMainSubInfo_ID == info.internalId)
            {
                if (item.AllianceLev == lev)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A second string-keyed map built lazily from the same rows as datas; reset by a rebuild.
    /// </summary>
    private Dictionary<string, AllianceActivityReward> rewardInfoMap;
    public AllianceActivityReward GetDataByID(string id)
    {
        if (rewardInfoMap == null)
        {
            rewardInfoMap = new Dictionary<string, AllianceActivityReward>();
            foreach (KeyValuePair<long, AllianceActivityReward> item in dicByInternalId)
            {
                rewardInfoMap.Add(item.Value.ID, item.Value);
            }
        }
        // Throws KeyNotFoundException for an unknown id instead of returning null like GetData.
        return rewardInfoMap[id];
    }

    #endregion
}
