/// <summary>
/// Config row for an assistant entry: sort and priority ordering, a goto type and parameter, a
/// formula and a name.
/// </summary>
public class AssistantMainInfo
{
    public long internalId;
    [Config(Name = "sort_id")]
    public long sortId;
    [Config(Name = "priority")]
    public int priority;
    [Config(Name = "unlock_level")]
    public int unlockLevel;
    [Config(Name = "goto_type")]
    public string gotoType;
    [Config(Name = "goto_param")]
    public long gotoParam;
    [Config(Name = "formula")]
    public string formula;
    [Config(Name = "name")]
    public string Name;

    public string LocName
    {
        get { return Utils.XLAT(Name); }
    }

    public bool IsLevelLimited
    {
        // Locked while no stronghold exists or its level is below unlockLevel; level 5 with
        // unlockLevel 5 counts as unlocked.
        get { return CityManager.inst.mStronghold == null || CityManager.inst.mStronghold.mLevel < unlockLevel; }
    }
}
