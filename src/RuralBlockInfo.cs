/// <summary>
/// Config row keyed by internalId, with the stronghold level read from the stronghold_level column.
/// </summary>
public class RuralBlockInfo
{
    public long internalId;
    [Config(Name = "stronghold_level")]
    public int StrongholdLevel;
}
