/// <summary>
/// Config row pairing a product id with a platform name.
/// </summary>
public class IAPPlatformInfo
{
    public long internalId;
    [Config(Name = "product_id")]
    public string product_id;
    [Config(Name = "platform")]
    public string platform;
}
