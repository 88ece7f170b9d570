public class GameConfigInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string id;
    [Config(Name = "value")]
    public int ValueInt;
    [Config(Name = "value")]
    public string ValueString;
}
