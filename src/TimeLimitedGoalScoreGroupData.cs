using System.Collections;

/// <summary>
/// One target group of the time-limited goal: its type and title.
/// </summary>
public class TimeLimitedGoalScoreGroupData
{
    public long Type;
    public string Title;

    public static TimeLimitedGoalScoreGroupData Decode(Hashtable ht)
    {
        TimeLimitedGoalScoreGroupData data = new TimeLimitedGoalScoreGroupData();
        DB.DatabaseTools.UpdateData(ht, "type", ref data.Type);
        DB.DatabaseTools.UpdateData(ht, "title", ref data.Title);
        return data;
    }
}
