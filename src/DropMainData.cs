/// <summary>
/// Config row for one possible drop in a drop group: the item, its chance and chance magnitude, and
/// the minimum and maximum amount.
/// </summary>
public class DropMainData
{
    public long internalId;
    [Config(Name = "drop_group_id")]
    public long DropGroupId;
    [Config(Name = "item_id")]
    public long ItemId;
    [Config(Name = "chance")]
    public float Chance;
    [Config(Name = "min_value")]
    public long MinValue;
    [Config(Name = "max_value")]
    public long MaxValue;
    [Config(Name = "chance_magnitude")]
    public int ChanceMagnitude;
}
