/// <summary>
/// Config parliament_hero, by its id column.
/// </summary>
public class ConfigParliamentHero : ConfigTable<string, ParliamentHeroInfo>
{
    public ConfigParliamentHero() : base("ID")
    {
    }

    /// <summary>
    /// The dictionary is keyed by ID, so an internalId lookup has to scan every row; it returns the
    /// first match or null.
    /// </summary>
    public ParliamentHeroInfo GetByInternalId(long internalId)
    {
        foreach (ParliamentHeroInfo info in datas.Values)
        {
            if (info.internalId == internalId)
            {
                return info;
            }
        }
        return null;
    }
}
