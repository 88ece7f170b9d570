/// <summary>
/// Finds the first function row tied to an exact stronghold level by a linear scan. The Has check
/// only compares that lookup with null.
/// </summary>
public class ConfigFunction : ConfigTable<FunctionInfo>
{
    public bool HasFunctionForStrongHoldLevel(int level)
    {
        return GetFunctionForStrongHoldLevel(level) != null;
    }

    public FunctionInfo GetFunctionForStrongHoldLevel(int level)
    {
        foreach (FunctionInfo info in datas.Values)
        {
            if (info.strongholdLevel == level)
            {
                return info;
            }
        }
        return null;
    }
}
