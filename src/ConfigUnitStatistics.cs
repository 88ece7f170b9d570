using System.Collections;
using System.Collections.Generic;

public class ConfigUnitStatistics
{
    private Dictionary<string, Unit_StatisticsInfo> _datas = new Dictionary<string, Unit_StatisticsInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<string, Unit_StatisticsInfo>();
    }

    public void BuildDB(object res)
    {
        _parse.Parse<Unit_StatisticsInfo, string>(res as Hashtable, "ID", out _datas);
    }

    public Unit_StatisticsInfo GetData(string id)
    {
        Unit_StatisticsInfo info;
        _datas.TryGetValue(id, out info);
        return info;
    }

    public Unit_StatisticsInfo GetData(string unitClass, int level)
    {
        foreach (Unit_StatisticsInfo info in _datas.Values)
        {
            if (info.Class == unitClass && info.Level == level)
            {
                return info;
            }
        }
        return null;
    }
}
