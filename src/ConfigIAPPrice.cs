/// <summary>
/// Prices keyed by product_id. Get turns a null id into an empty key before the lookup.
/// </summary>
public class ConfigIAPPrice : ConfigTable<string, IAPPriceInfo>
{
    public ConfigIAPPrice() : base("product_id")
    {
    }

    public new IAPPriceInfo Get(string productId)
    {
        return GetData(productId ?? string.Empty);
    }
}
