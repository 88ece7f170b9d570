/*
 * Indexes item rows in two ways from a single parse, by string ID and by internalId, so both
 * GetItem overloads are one dictionary lookup.
 */
using System.Collections;
using System.Collections.Generic;

public class ConfigItems
{
    private Dictionary<string, ItemStaticInfo> datas = new Dictionary<string, ItemStaticInfo>();
    private Dictionary<long, ItemStaticInfo> dicByInternalId = new Dictionary<long, ItemStaticInfo>();
    private ConfigParse parse = new ConfigParse();

    public void BuildDB(object res)
    {
        // Both dictionaries are replaced by the new ones the parse produces.
        parse.Parse<ItemStaticInfo, string>(res as Hashtable, "ID", out datas, out dicByInternalId);
    }

    public ItemStaticInfo GetItem(long internalId)
    {
        ItemStaticInfo info;
        dicByInternalId.TryGetValue(internalId, out info);
        return info;
    }

    public ItemStaticInfo GetItem(string id)
    {
        ItemStaticInfo info;
        datas.TryGetValue(id, out info);
        return info;
    }

    public void Clear()
    {
        // Empties the current dictionaries in place, while BuildDB swaps in new ones.
        datas.Clear();
        dicByInternalId.Clear();
    }
}
