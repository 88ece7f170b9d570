/// <summary>
/// Gold purchase rows keyed by the product_id column and looked up directly.
/// </summary>
public class ConfigIAPGold : ConfigTable<string, IAPGoldInfo>
{
    public ConfigIAPGold() : base("product_id")
    {
    }

    public IAPGoldInfo GetByProductId(string productId)
    {
        return GetData(productId);
    }
}
