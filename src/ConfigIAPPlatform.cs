/*
 * Keeps purchase platform rows keyed by internalId and filters them by platform name.
 */
using System.Collections;
using System.Collections.Generic;

public class ConfigIAPPlatform
{
    private Dictionary<long, IAPPlatformInfo> _datas = new Dictionary<long, IAPPlatformInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<long, IAPPlatformInfo>();
    }

    public void BuildDB(object res)
    {
        // Parse assigns a fresh dictionary, so this call replaces earlier rows rather than merging
        // with them.
        _parse.Parse<IAPPlatformInfo, long>(res as Hashtable, "internalId", out _datas);
    }

    public List<IAPPlatformInfo> GetAll(string platform)
    {
        List<IAPPlatformInfo> result = new List<IAPPlatformInfo>();
        foreach (IAPPlatformInfo info in _datas.Values)
        {
            // This is an ordinal string match. An unmatched platform yields an empty list, never
            // null.
            if (info.platform == platform)
            {
                result.Add(info);
            }
        }
        return result;
    }
}
