/// <summary>
/// Config row giving a product id's price in CNY.
/// </summary>
public class IAPPriceInfo
{
    public long internalId;
    [Config(Name = "product_id")]
    public string product_id;
    [Config(Name = "cny")]
    public double cny;
}
