using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Config iap_package_group, by its id column.
/// </summary>
public class ConfigIAPPackageGroup
{
    private readonly ConfigParse parse = new ConfigParse();
    private Dictionary<string, IAPPackageGroupInfo> datas = new Dictionary<string, IAPPackageGroupInfo>();

    public void BuildDB(object res)
    {
        parse.Parse<IAPPackageGroupInfo, string>(res as Hashtable, "ID", out datas);
    }

    public IAPPackageGroupInfo Get(string id)
    {
        IAPPackageGroupInfo info;
        datas.TryGetValue(id, out info);
        return info;
    }

    public void Clear()
    {
        datas.Clear();
    }
}
