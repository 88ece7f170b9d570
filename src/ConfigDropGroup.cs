using System.Collections;
using System.Collections.Generic;

public class ConfigDropGroup
{
    private Dictionary<string, DropGroupData> datas = new Dictionary<string, DropGroupData>();
    private ConfigParse parse = new ConfigParse();

    public void BuildDB(object res)
    {
        parse.Parse<DropGroupData, string>(res as Hashtable, "ID", out datas);
    }

    public DropGroupData GetByUniqueId(string id)
    {
        DropGroupData data;
        datas.TryGetValue(id ?? string.Empty, out data);
        return data;
    }

    public void Clear()
    {
        datas.Clear();
    }
}
