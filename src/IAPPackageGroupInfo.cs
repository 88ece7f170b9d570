public class IAPPackageGroupInfo
{
    public long internalId;
    [Config(Name = "name")]
    public string name;
}
