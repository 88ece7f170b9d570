/*
 * Loads the alliance activity requirement table and serves the requirements of one sub-activity,
 * ordered by Priority, in two ways: GetCurrentRequirementInfo scans all rows on every call, while
 * GetRequireByActivityMainID builds a grouped index once and reuses it. BuildDB resets that index
 * so it is rebuilt from the new rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class ConfigAllianceActivityRequirement
{
    Dictionary<string, AllianceActivityRequirementInfo> datas;
    Dictionary<long, AllianceActivityRequirementInfo> dicByInternalId;
    // 按任务类型ID索引
    Dictionary<long, List<AllianceActivityRequirementInfo>> dicByActivityMainID;
    ConfigParse parse = new ConfigParse();
    /// <summary>
    /// Build the DB.
    /// </summary>
    /// <param name='res'>
    /// Result.
    /// </param>
    public void BuildDB(object res)
    {
        parse.Parse<AllianceActivityRequirementInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
        // Without this reset the grouped index would keep serving lists from the previous table.
        dicByActivityMainID = null;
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
    public AllianceActivityRequirementInfo GetData(long id)
    {
        if (dicByInternalId.ContainsKey(id))
            return dicByInternalId[id];
        return null;
    }

    /// <summary>
    /// 根据id查询神殿当前要求
    /// </summary>
    /// <returns>The current requirement info.</returns>
    /// <param name="id">Identifier.</param>
    public List<AllianceActivityRequirementInfo> GetCurrentRequirementInfo(long id)
    {
        List<AllianceActivityRequirementInfo> mlist = new List<AllianceActivityRequirementInfo>();

        // id goes to the sub-activity config's internal-id lookup; an id absent there yields null,
        // and the loop below then throws on info.internalId.
        AllianceActivitySubInfo info = ConfigManager.inst.DB_AllianceActivityMainSub.GetData(id);

        foreach (var item in dicByInternalId.Values)
        {
            if (item.ActivityMainSubInfo_ID == info.internalId)
            {
                mlist.Add(item);
            }
        }
        // Orders the matches by ascending Priority; the list is new on each call, so callers may
        // change it freely.
        mlist.Sort(new System.Comparison<AllianceActivityRequirementInfo>(CompareItem));

        return mlist;
    }
    /// <summary>
    /// 比较优起顺序给要求列表排序
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="a">The first requirement.</param>
    /// <param name="b">The second requirement.</param>
    private int CompareItem(AllianceActivityRequirementInfo a, AllianceActivityRequirementInfo b)
    {
        return a.Priority.CompareTo(b.Priority);
    }

    public AllianceActivityRequirementInfo GetData(string id)
    {
        if (datas.ContainsKey(id))
            return datas[id];
        return null;
    }

    /// <summary>
    /// 返回以Activity_main_sub_internalID为key的活动Info
    /// </summary>
    /// <returns></returns>
    /// <param name="internalID">Activity Main Sub Info internalID.</param>
    public List<AllianceActivityRequirementInfo> GetRequireByActivityMainID(long internalID)
    {
        // On the first call this groups every row by ActivityMainSubInfo_ID; later calls reuse the
        // groups until BuildDB clears them.
        if (dicByActivityMainID == null)
        {
            dicByActivityMainID = new Dictionary<long, List<AllianceActivityRequirementInfo>>();
            foreach (KeyValuePair<long, AllianceActivityRequirementInfo> item in dicByInternalId)
            {
                long mainId = item.Value.ActivityMainSubInfo_ID;
                if (!dicByActivityMainID.ContainsKey(mainId))
                {
                    dicByActivityMainID.Add(mainId, new List<AllianceActivityRequirementInfo>());
                }
                dicByActivityMainID[mainId].Add(item.Value);
                // Sorting after every add leaves each group in ascending Priority order once the
                // loop ends.
                dicByActivityMainID[mainId].Sort((AllianceActivityRequirementInfo x, AllianceActivityRequirementInfo y) =>
                {
                    return x.Priority.CompareTo(y.Priority);
                });
            }

        }
        // A known id returns the cached list itself, so changing it alters later results; an
        // unknown id gets a new empty list that is not cached.
        return dicByActivityMainID.ContainsKey(internalID) ? dicByActivityMainID[internalID] : new List<AllianceActivityRequirementInfo>();
    }


    #endregion
}
