/*
 * Holds building rows keyed by their ID column, rebuilds them from a parsed table, and looks them
 * up by full id or by type and level.
 */
using System.Collections;
using System.Collections.Generic;

public class ConfigBuilding
{
    private Dictionary<string, BuildingInfo> _datas = new Dictionary<string, BuildingInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<string, BuildingInfo>();
    }

    public void BuildDB(object res)
    {
        // Parse assigns a new dictionary, so rows from an earlier load never survive.
        _parse.Parse<BuildingInfo, string>(res as Hashtable, "ID", out _datas);
    }

    /// <summary>
    /// The id joins type and level, for example "barracks_7".
    /// </summary>
    public BuildingInfo GetData(string id)
    {
        BuildingInfo info;
        // An unknown id gives null.
        _datas.TryGetValue(id, out info);
        return info;
    }

    public BuildingInfo GetData(string type, long level)
    {
        return GetData(type + "_" + level);
    }
}
