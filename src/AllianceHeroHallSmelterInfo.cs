/// <summary>
/// Config row for a hero hall smelter: string id, category and disband item.
/// </summary>
public class AllianceHeroHallSmelterInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string id;
    [Config(Name = "category_id")]
    public long categoryId;
    [Config(Name = "disband_item_id")]
    public long disbandItemId;
}
