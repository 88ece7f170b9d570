/// <summary>
/// Config row for an assistant type with a translated name.
/// </summary>
public class AssistantTypeInfo
{
    public long internalId;
    [Config(Name = "name")]
    public string Name;

    public string LocName
    {
        get { return Utils.XLAT(Name); }
    }
}
