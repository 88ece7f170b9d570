/// <summary>
/// Scans every knight level row and returns the first with a matching Level, or null when there is
/// none.
/// </summary>
public class ConfigDragonKnightLevel : ConfigTable<DragonKnightLevelInfo>
{
    public DragonKnightLevelInfo GetByLevel(long level)
    {
        foreach (DragonKnightLevelInfo info in datas.Values)
        {
            if (info.Level == level)
            {
                return info;
            }
        }
        return null;
    }
}
