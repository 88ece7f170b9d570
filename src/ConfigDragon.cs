/// <summary>
/// Finds the first dragon row whose level equals the argument by scanning all rows, or returns
/// null.
/// </summary>
public class ConfigDragon : ConfigTable<DB.DragonInfo>
{
    public DB.DragonInfo GetDragonInfoByLevel(long level)
    {
        foreach (DB.DragonInfo info in datas.Values)
        {
            if (info.level == level)
            {
                return info;
            }
        }
        return null;
    }
}
