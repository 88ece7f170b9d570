public class IAPPackageGroupInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "name")]
    public string name;
}
