/// <summary>
/// Assistant group config row. locKey translates Name. IsLevelLimited is true when there is no
/// stronghold or its level is below unlockLevel, for example level 4 against unlock level 5.
/// </summary>
public class AssistantGroupInfo
{
    public long internalId;
    [Config(Name = "type_id")]
    public long typeId;
    [Config(Name = "priority")]
    public int priority;
    [Config(Name = "unlock_level")]
    public int unlockLevel;
    [Config(Name = "name")]
    public string Name;

    public string locKey
    {
        get { return Utils.XLAT(Name); }
    }

    public bool IsLevelLimited
    {
        get { return CityManager.inst.mStronghold == null || CityManager.inst.mStronghold.mLevel < unlockLevel; }
    }
}
