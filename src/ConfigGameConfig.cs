using System.Collections;
using System.Collections.Generic;

public class ConfigGameConfig
{
    private Dictionary<string, GameConfigInfo> _datas = new Dictionary<string, GameConfigInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<string, GameConfigInfo>();
    }

    public void BuildDB(object res)
    {
        _parse.Parse<GameConfigInfo, string>(res as Hashtable, "ID", out _datas);
    }

    public GameConfigInfo GetData(string id)
    {
        GameConfigInfo info;
        _datas.TryGetValue(id, out info);
        return info;
    }

    public string GetStringValue(string id, string defaultValue)
    {
        GameConfigInfo info = GetData(id);
        return info == null ? defaultValue : info.ValueString;
    }
}
