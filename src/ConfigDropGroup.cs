/// <summary>
/// Drop groups keyed by ID, where a null id is looked up as an empty string.
/// </summary>
public class ConfigDropGroup : ConfigTable<string, DropGroupData>
{
    public ConfigDropGroup() : base("ID")
    {
    }

    public DropGroupData GetByUniqueId(string id)
    {
        return GetData(id ?? string.Empty);
    }
}
