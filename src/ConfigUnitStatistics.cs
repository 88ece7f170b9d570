/// <summary>
/// Keys unit statistics rows by their string "ID" column, and finds the first row matching both a
/// unit class and a level by a full scan, or null.
/// </summary>
public class ConfigUnitStatistics : ConfigTable<string, Unit_StatisticsInfo>
{
    public ConfigUnitStatistics() : base("ID")
    {
    }

    public Unit_StatisticsInfo GetData(string unitClass, int level)
    {
        foreach (Unit_StatisticsInfo info in datas.Values)
        {
            if (info.Class == unitClass && info.Level == level)
            {
                return info;
            }
        }
        return null;
    }
}
