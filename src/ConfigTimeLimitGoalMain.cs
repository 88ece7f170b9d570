using System.Collections.Generic;

/// <summary>
/// Config time_limit_goal_main: the chests of the score bar.
/// </summary>
public class ConfigTimeLimitGoalMain : ConfigTable<TimeLimitGoalMainInfo>
{
    public List<TimeLimitGoalMainInfo> GetChests()
    {
        List<TimeLimitGoalMainInfo> list = new List<TimeLimitGoalMainInfo>(datas.Values);
        list.Sort((a, b) => a.Score.CompareTo(b.Score));
        return list;
    }
}
