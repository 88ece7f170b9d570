public class DropMainData
{
    public long internalId;
    [Config(Name = "drop_group_id")]
    public long DropGroupId;
    [Config(Name = "item_id")]
    public long ItemId;
    [Config(Name = "chance")]
    public float Chance;
}
