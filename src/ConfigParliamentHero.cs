/// <summary>
/// Config parliament_hero, by its id column.
/// </summary>
public class ConfigParliamentHero : ConfigTable<string, ParliamentHeroInfo>
{
    public ConfigParliamentHero() : base("ID")
    {
    }
}
