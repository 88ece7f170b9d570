/// <summary>
/// Holds a parliament hero's internal number and the id read from config.
/// </summary>
public class ParliamentHeroInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
}
