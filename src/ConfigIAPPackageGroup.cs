public class ConfigIAPPackageGroup : ConfigTable<IAPPackageGroupInfo>
{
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
