/// <summary>
/// Package group rows, scanned linearly either by ID string or by exact stronghold level. Both
/// lookups return the first match or null, and the Has check only tests the stronghold lookup
/// against null.
/// </summary>
public class ConfigIAPPackageGroup : ConfigTable<IAPPackageGroupInfo>
{
    public IAPPackageGroupInfo Get(string id)
    {
        foreach (IAPPackageGroupInfo info in datas.Values)
        {
            if (info.ID == id)
            {
                return info;
            }
        }
        return null;
    }

    public bool HasPackageGroupForStrongholdLevel(int level)
    {
        return GetPackageGroupForStrongholdLevel(level) != null;
    }

    public IAPPackageGroupInfo GetPackageGroupForStrongholdLevel(int level)
    {
        foreach (IAPPackageGroupInfo info in datas.Values)
        {
            if (info.strongholdLevel == level)
            {
                return info;
            }
        }
        return null;
    }
}
