/*
 * Loads the alliance activity chest table into lookups by string ID and internal id, and finds the
 * chest ladder for an alliance level by scanning all rows.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 联盟活动宝箱DB
/// </summary>
public class ConfigAllianceActivityChest
{
    Dictionary<string, AllianceActivityChestInfo> m_DataByUniqueID;
    Dictionary<long, AllianceActivityChestInfo> m_DataByInternalID;

    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="res"></param>
    public void BuildDB(object res)
    {
        // A fresh parser is made on each build, and the out parameters replace both maps.
        ConfigParse parse = new ConfigParse();
        parse.Parse<AllianceActivityChestInfo, string>(res as Hashtable, "ID", out m_DataByUniqueID, out m_DataByInternalID);
    }

    /// <summary>
    /// 清空数据
    /// </summary>
    public void Clear()
    {
        // Clear empties the maps but keeps them, so lookups afterwards return null instead of
        // throwing.
        if (m_DataByUniqueID != null)
        {
            m_DataByUniqueID.Clear();
        }
        if (m_DataByInternalID != null)
        {
            m_DataByInternalID.Clear();
        }
    }

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="internalId"></param>
    /// <returns></returns>
    public AllianceActivityChestInfo GetData(long internalId)
    {
        if (m_DataByInternalID.ContainsKey(internalId))
            return m_DataByInternalID[internalId];
        return null;
    }

    /// <summary>
    /// 根据联盟等级获取活动宝箱配置
    /// </summary>
    /// <param name="allianceLevel"></param>
    /// <returns></returns>
    public AllianceActivityChestInfo GetDataByAllianceLevel(long allianceLevel)
    {
        // Returns the first row with that level in enumeration order; a level with no row gives
        // null.
        foreach (AllianceActivityChestInfo activityChestInfo in m_DataByUniqueID.Values)
        {
            if (activityChestInfo.AllianceLevel == allianceLevel)
            {
                return activityChestInfo;
            }
        }
        return null;
    }
}
