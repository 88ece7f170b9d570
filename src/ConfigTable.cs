using System.Collections;
using System.Collections.Generic;

public class ConfigTable<T> where T : new()
{
    protected Dictionary<long, T> datas = new Dictionary<long, T>();
    private ConfigParse parse = new ConfigParse();

    public void BuildDB(object res)
    {
        parse.Parse<T, long>(res as Hashtable, "internalId", out datas);
    }

    public T GetData(long internalId)
    {
        T data;
        datas.TryGetValue(internalId, out data);
        return data;
    }

    public T Get(long internalId)
    {
        return GetData(internalId);
    }

    public void Clear()
    {
        datas.Clear();
    }
}
