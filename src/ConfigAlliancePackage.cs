/*
 * Maps alliance gift package rows onto AlliancePackageInfo and serves lookups by ID and by
 * internal id. It also builds two derived lists: daily entries (DisplayType 0) and package entries
 * (DisplayType 1), each sorted by Sequence. Both lists are built on first request and kept until
 * Clear sets them back to null, which forces the next request to rebuild them from the current
 * data. BuildDB must run before any lookup or list request, and again after Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class AlliancePackageInfo
{
    public long internalId;

    [Config(Name = "id")]
    public string ID;
    [Config(Name = "icon")]
    public string Icon;
    [Config(Name = "gift_name")]
    public string Name;
    [Config(Name = "receive_time")]
    public long ReceiveTime;
    [Config(Name = "reward_group")]
    public long DropGroupID;
    [Config(Name = "reward_honor_points")]
    public long HonorPoint;
    [Config(Name = "gift_send_period")]
    public long SendTime;
    [Config(Name = "display_type")]
    public long DisplayType;
    [Config(Name = "sequence")]
    public long Sequence;
    [Config(Name = "description")]
    public string Description;

    /// <summary>
    /// The text is resolved through Utils.XLAT on every read rather than stored.
    /// </summary>
    public string LocName
    {
        get { return Utils.XLAT(Name); }
    }

    public string LocDescription
    {
        get { return Utils.XLAT(Description); }
    }
}

/// <summary>
/// Gift package table. The daily and package lists are built lazily on first request and cached
/// until the table is cleared.
/// </summary>
public class ConfigAlliancePackage
{
    private ConfigParse parse = new ConfigParse();

    private Dictionary<string, AlliancePackageInfo> datas;
    private Dictionary<long, AlliancePackageInfo> dicByInternalId;

    private List<AlliancePackageInfo> dailyInfoList = null;
    private List<AlliancePackageInfo> packageInfoList = null;

    /// <summary>
    /// Builds the DB.
    /// </summary>
    /// <param name="res">Res.</param>
    public void BuildDB(object res)
    {
        parse.Parse<AlliancePackageInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
    }

    public AlliancePackageInfo GetInfo(long internalID)
    {
        AlliancePackageInfo info = null;
        // TryGetValue leaves info as null when the internal id is unknown, so a missing row yields
        // null.
        dicByInternalId.TryGetValue(internalID, out info);
        return info;
    }

    public AlliancePackageInfo GetInfo(string id)
    {
        AlliancePackageInfo info = null;
        datas.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// This list is built only on the first call after construction or Clear. Rows added by a later
    /// BuildDB do not appear until Clear has run.
    /// </summary>
    public List<AlliancePackageInfo> GetAllDailyInfo()
    {
        if (dailyInfoList == null)
        {
            dailyInfoList = new List<AlliancePackageInfo>();
            foreach (AlliancePackageInfo info in datas.Values)
            {
                // Only DisplayType 0 belongs here. A row with any value other than 0 or 1 appears
                // in neither list.
                if (info.DisplayType == 0)
                {
                    dailyInfoList.Add(info);
                }
            }
            // The comparison subtracts Sequence values and casts the result to int. For example,
            // Sequence 2 versus 5 gives -3, so 2 sorts first. List.Sort is not stable, so rows
            // with equal Sequence have no fixed order.
            dailyInfoList.Sort((AlliancePackageInfo a, AlliancePackageInfo b) =>
            {
                return (int)(a.Sequence - b.Sequence);
            });
        }
        // The cached list instance itself is returned, so a caller that changes it changes what
        // later callers see.
        return dailyInfoList;
    }

    public List<AlliancePackageInfo> GetAllPackageInfo()
    {
        if (packageInfoList == null)
        {
            packageInfoList = new List<AlliancePackageInfo>();
            foreach (AlliancePackageInfo info in datas.Values)
            {
                // Only DisplayType 1 belongs here. The sort below uses the same Sequence
                // subtraction as the daily list.
                if (info.DisplayType == 1)
                {
                    packageInfoList.Add(info);
                }
            }
            packageInfoList.Sort((AlliancePackageInfo a, AlliancePackageInfo b) =>
            {
                return (int)(a.Sequence - b.Sequence);
            });
        }
        return packageInfoList;
    }

    /// <summary>
    /// Clear this object.
    /// </summary>
    public void Clear()
    {
        if (datas != null)
        {
            datas.Clear();
            // After Clear, GetInfo throws NullReferenceException until BuildDB is called again,
            // because the dictionaries are null.
            datas = null;
        }

        if (dicByInternalId != null)
        {
            dicByInternalId.Clear();
            dicByInternalId = null;
        }

        // Dropping the cached lists makes the next Get call rebuild them from freshly parsed data.
        dailyInfoList = null;
        packageInfoList = null;
    }
}
