/// <summary>
/// Config row giving a store product id and the gold it grants.
/// </summary>
public class IAPGoldInfo
{
    public long internalId;
    [Config(Name = "product_id")]
    public string product_id;
    [Config(Name = "gold")]
    public long gold;
}
