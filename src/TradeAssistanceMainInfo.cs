/// <summary>
/// A config row tying an item to a trade assistance group with a weight.
/// </summary>
public class TradeAssistanceMainInfo
{
    public long internalId;
    [Config(Name = "group_id")]
    public long groupId;
    [Config(Name = "item_id")]
    public long itemId;
    [Config(Name = "weight")]
    public long weight;
}
