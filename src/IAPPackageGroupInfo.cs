/// <summary>
/// Config row for a package group: stronghold level, icon path, string id and name, which store
/// packages point to.
/// </summary>
public class IAPPackageGroupInfo
{
    public long internalId;
    [Config(Name = "stronghold_level")]
    public int strongholdLevel;
    [Config(Name = "icon")]
    public string IconPath;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "name")]
    public string name;
}
