/// <summary>
/// Config row for an assistant sort category: name and image path, with a translated name.
/// </summary>
public class AssistantSortInfo
{
    public long internalId;
    [Config(Name = "name")]
    public string Name;
    [Config(Name = "image")]
    public string ImagePath;

    public string LocName
    {
        get { return Utils.XLAT(Name); }
    }
}
