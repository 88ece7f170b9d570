/*
 * Loads two tables through separate calls: activities keyed by an int internalId, and reward
 * chests keyed by a long internalId. From the chests' scores it derives the position of each chest
 * on the points bar.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The daily activities (daily_activity) and the chests of the points bar (daily_activity_reward).
/// </summary>
public class ConfigDailyActivies
{
    private readonly ConfigParse parse = new ConfigParse();
    private Dictionary<int, DailyActivyInfo> _activies = new Dictionary<int, DailyActivyInfo>();
    private Dictionary<long, DailyActiveRewardInfo> _rewards = new Dictionary<long, DailyActiveRewardInfo>();

    public int MaxPoint;

    public void BuildDB(object res)
    {
        // Activity keys are int, so GetDailyActivyInfo narrows its long id before the lookup.
        parse.Parse<DailyActivyInfo, int>(res as Hashtable, "internalId", out _activies);
    }

    public void BuildRewardDB(object res)
    {
        parse.Parse<DailyActiveRewardInfo, long>(res as Hashtable, "internalId", out _rewards);
        // The maximum has to be known before any ratio can be computed, hence the two passes. With
        // no reward rows, MaxPoint stays 0.
        MaxPoint = 0;
        foreach (DailyActiveRewardInfo info in _rewards.Values)
        {
            MaxPoint = System.Math.Max(MaxPoint, info.RequrieScore);
        }
        foreach (DailyActiveRewardInfo info in _rewards.Values)
        {
            // Scores 20, 60 and 100 give a MaxPoint of 100 and ratios of 0.2, 0.6 and 1. The 1f
            // factor forces float division, and if every score is 0 the ratios come out NaN.
            info.Ratio = info.RequrieScore * 1f / MaxPoint;
        }
    }

    public DailyActivyInfo GetDailyActivyInfo(long id)
    {
        DailyActivyInfo info;
        _activies.TryGetValue((int)id, out info);
        return info;
    }

    public DailyActiveRewardInfo GetDailyActiveRewardInfo(long id)
    {
        DailyActiveRewardInfo info;
        _rewards.TryGetValue(id, out info);
        return info;
    }

    public List<DailyActivyInfo> GetTotalActivyInfos()
    {
        return new List<DailyActivyInfo>(_activies.Values);
    }

    public List<DailyActiveRewardInfo> GetTotalRewardList()
    {
        List<DailyActiveRewardInfo> list = new List<DailyActiveRewardInfo>(_rewards.Values);
        // Sorting ascending by required score puts the chests in bar order.
        list.Sort((a, b) => a.RequrieScore.CompareTo(b.RequrieScore));
        return list;
    }
}
