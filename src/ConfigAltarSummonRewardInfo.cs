/// <summary>
/// One altar summon reward row, with each field bound to the column its Config attribute names.
/// </summary>
public class ConfigAltarSummonRewardInfo
{
    public long internalId;
    [Config(Name = "group_id")]
    public string groupId;
    [Config(Name = "item_id")]
    public long itemId;
    [Config(Name = "item_count")]
    public long itemCount;
}
