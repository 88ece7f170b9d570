using System.Collections;
using System.Collections.Generic;

public class ConfigIAPGold
{
    private Dictionary<string, IAPGoldInfo> _datas = new Dictionary<string, IAPGoldInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<string, IAPGoldInfo>();
    }

    public void BuildDB(object res)
    {
        _parse.Parse<IAPGoldInfo, string>(res as Hashtable, "product_id", out _datas);
    }

    public IAPGoldInfo GetByProductId(string productId)
    {
        IAPGoldInfo info;
        _datas.TryGetValue(productId, out info);
        return info;
    }
}
