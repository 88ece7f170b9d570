using System.Collections;
using System.Collections.Generic;

public class ConfigItems
{
    private Dictionary<long, ItemStaticInfo> _datas = new Dictionary<long, ItemStaticInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<long, ItemStaticInfo>();
    }

    public void BuildDB(object res)
    {
        _parse.Parse<ItemStaticInfo, long>(res as Hashtable, "internalId", out _datas);
    }

    public ItemStaticInfo GetItem(long internalId)
    {
        ItemStaticInfo info;
        _datas.TryGetValue(internalId, out info);
        return info;
    }
}
