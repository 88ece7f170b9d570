/// <summary>
/// Scans every loaded row and returns the first whose StrongholdLevel equals the level, or null if
/// none does.
/// </summary>
public class ConfigRuralBlock : ConfigTable<RuralBlockInfo>
{
    public RuralBlockInfo GetDataByStrongholdLev(int level)
    {
        foreach (RuralBlockInfo info in datas.Values)
        {
            if (info.StrongholdLevel == level)
            {
                return info;
            }
        }
        return null;
    }
}
