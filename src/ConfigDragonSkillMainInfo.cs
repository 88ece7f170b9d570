/// <summary>
/// One dragon skill row, with each field bound by name to a table column.
/// </summary>
public class ConfigDragonSkillMainInfo
{
    public long internalId;
    [Config(Name = "group_id")]
    public long group_id;
    [Config(Name = "level")]
    public int level;
    [Config(Name = "can_learn")]
    public bool CanLearn;
}
