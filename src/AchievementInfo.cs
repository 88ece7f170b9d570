/// <summary>
/// Achievement config row: a value, a formula string and its group id.
/// </summary>
public class AchievementInfo
{
    public long internalId;
    [Config(Name = "value")]
    public long Value;
    [Config(Name = "formula")]
    public string Formula;
    [Config(Name = "group_id")]
    public long GroupID;
}
