/// <summary>
/// Month card rows keyed by product_id. The lookup simply forwards to GetData.
/// </summary>
public class ConfigIAPMonthCard : ConfigTable<string, IAPMonthCardInfo>
{
    public ConfigIAPMonthCard() : base("product_id")
    {
    }

    public IAPMonthCardInfo GetIAPMonthCardInfoByProductId(string productId)
    {
        return GetData(productId);
    }
}
