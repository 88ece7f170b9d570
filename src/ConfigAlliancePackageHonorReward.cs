/*
 * Holds honor reward rows, each linking an alliance level range and a required honor point total
 * to an alliance gift package. Rows are parsed into two dictionaries, keyed by ID and by internal
 * id. GetAllInfo caches one list of all rows, sorted ascending by required honor points, until
 * Clear drops it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class AlliancePackageHonorRewardInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "alliance_level_min")]
    public long AllianceLevelMin;
    [Config(Name = "alliance_level_max")]
    public long AllianceLevelMax;
    [Config(Name = "alliance_gift")]
    public long AlliancePackageID;
    [Config(Name = "honor_points_req")]
    public long RequireHonorPoint;
}

/// <summary>
/// BuildDB must run before any lookup. Clear nulls every collection, so the next lookup after Clear
/// throws unless BuildDB runs again.
/// </summary>
public class ConfigAlliancePackageHonorReward
{
    private ConfigParse parse = new ConfigParse();

    private Dictionary<string, AlliancePackageHonorRewardInfo> datas;
    private Dictionary<long, AlliancePackageHonorRewardInfo> dicByInternalId;

    private List<AlliancePackageHonorRewardInfo> dataList = null;

    /// <summary>
    /// Builds the DB.
    /// </summary>
    /// <param name="res">Res.</param>
    public void BuildDB(object res)
    {
        parse.Parse<AlliancePackageHonorRewardInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
    }

    public AlliancePackageHonorRewardInfo GetInfo(long internalID)
    {
        AlliancePackageHonorRewardInfo info = null;
        // Yields null for an unknown internal id, because TryGetValue leaves info unset.
        dicByInternalId.TryGetValue(internalID, out info);
        return info;
    }

    public AlliancePackageHonorRewardInfo GetInfo(string id)
    {
        AlliancePackageHonorRewardInfo info = null;
        datas.TryGetValue(id, out info);
        return info;
    }

    public List<AlliancePackageHonorRewardInfo> GetAllInfo()
    {
        if (dataList == null)
        {
            dataList = new List<AlliancePackageHonorRewardInfo>();
            foreach (AlliancePackageHonorRewardInfo info in datas.Values)
            {
                dataList.Add(info);
            }
            // The comparison sorts rows ascending by required honor points. For example, rows
            // needing 300 and 100 come back as 100 then 300.
            dataList.Sort((AlliancePackageHonorRewardInfo a, AlliancePackageHonorRewardInfo b) =>
            {
                return (int)(a.RequireHonorPoint - b.RequireHonorPoint);
            });
        }
        return dataList;
    }

    /// <summary>
    /// Clear this object.
    /// </summary>
    public void Clear()
    {
        if (datas != null)
        {
            datas.Clear();
            datas = null;
        }

        if (dicByInternalId != null)
        {
            dicByInternalId.Clear();
            dicByInternalId = null;
        }

        // Nulling the list makes the next GetAllInfo call rebuild and re-sort it.
        dataList = null;
    }
}
