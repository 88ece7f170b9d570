using System.Collections;
using System.Collections.Generic;

public class ConfigIAPPrice
{
    private Dictionary<string, IAPPriceInfo> _datas = new Dictionary<string, IAPPriceInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<string, IAPPriceInfo>();
    }

    public void BuildDB(object res)
    {
        _parse.Parse<IAPPriceInfo, string>(res as Hashtable, "product_id", out _datas);
    }

    public IAPPriceInfo Get(string productId)
    {
        IAPPriceInfo info;
        _datas.TryGetValue(productId ?? string.Empty, out info);
        return info;
    }
}
