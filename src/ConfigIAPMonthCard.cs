using System.Collections;
using System.Collections.Generic;

public class ConfigIAPMonthCard
{
    private Dictionary<string, IAPMonthCardInfo> _datas = new Dictionary<string, IAPMonthCardInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<string, IAPMonthCardInfo>();
    }

    public void BuildDB(object res)
    {
        _parse.Parse<IAPMonthCardInfo, string>(res as Hashtable, "product_id", out _datas);
    }

    public IAPMonthCardInfo GetIAPMonthCardInfoByProductId(string productId)
    {
        IAPMonthCardInfo info;
        _datas.TryGetValue(productId, out info);
        return info;
    }
}
