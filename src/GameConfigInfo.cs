/// <summary>
/// Config row whose single value column is read three ways: as a string, an int and a long.
/// </summary>
public class GameConfigInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "value")]
    public string ValueString;
    [Config(Name = "value")]
    public int ValueInt;
    [Config(Name = "value")]
    public long ValueLong;
}
