/// <summary>
/// Game config rows keyed by ID. GetStringValue returns the caller's default when the id is absent.
/// </summary>
public class ConfigGameConfig : ConfigTable<string, GameConfigInfo>
{
    public ConfigGameConfig() : base("ID")
    {
    }

    public string GetStringValue(string id, string defaultValue)
    {
        GameConfigInfo info = GetData(id);
        return info == null ? defaultValue : info.ValueString;
    }
}
