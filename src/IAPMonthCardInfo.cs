/// <summary>
/// Config row for a month card: its store product id, its name and its description.
/// </summary>
public class IAPMonthCardInfo
{
    public long internalId;
    [Config(Name = "product_id")]
    public string product_id;
    [Config(Name = "name")]
    public string name;
    [Config(Name = "description")]
    public string description;
}
