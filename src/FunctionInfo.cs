/// <summary>
/// Config row for a game function: the stronghold level it needs, its image, its name and its goto
/// id.
/// </summary>
public class FunctionInfo
{
    public long internalId;
    [Config(Name = "stronghold_level")]
    public int strongholdLevel;
    [Config(Name = "image")]
    public string image;
    [Config(Name = "name")]
    public string name;
    [Config(Name = "goto_id")]
    public long gotoId;
}
