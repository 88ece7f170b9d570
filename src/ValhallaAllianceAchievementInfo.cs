/// <summary>
/// A config row whose group_id, value and formula columns fill the fields by name.
/// </summary>
public class ValhallaAllianceAchievementInfo
{
    public long internalId;
    [Config(Name = "group_id")]
    public long groupId;
    [Config(Name = "value")]
    public long value;
    [Config(Name = "formula")]
    public string formula;
}
