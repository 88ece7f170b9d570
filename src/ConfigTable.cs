/*
 * Holds a parsed config sheet as a dictionary keyed by a named column, filled by BuildDB from a
 * Hashtable resource through ConfigParse. The one-parameter form keys rows by long on the
 * "internalId" column, and lookups return the type's default value when a key is absent.
 */
using System.Collections;
using System.Collections.Generic;

public class ConfigTable<TKey, T> where T : new()
{
    protected Dictionary<TKey, T> datas = new Dictionary<TKey, T>();
    private ConfigParse parse = new ConfigParse();
    private string keyColumn;

    public ConfigTable(string keyColumn)
    {
        this.keyColumn = keyColumn;
    }

    public void BuildDB(object res)
    {
        // A resource that is not a Hashtable reaches Parse as null, and the out argument replaces
        // datas with whatever Parse produces.
        parse.Parse<T, TKey>(res as Hashtable, keyColumn, out datas);
    }

    public T GetData(TKey key)
    {
        T data;
        datas.TryGetValue(key, out data);
        return data;
    }

    public T Get(TKey key)
    {
        return GetData(key);
    }

    public void Clear()
    {
        datas.Clear();
    }
}

public class ConfigTable<T> : ConfigTable<long, T> where T : new()
{
    public ConfigTable() : base("internalId")
    {
    }
}
