using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Config parliament_hero, by its id column.
/// </summary>
public class ConfigParliamentHero
{
    private readonly ConfigParse parse = new ConfigParse();
    private Dictionary<string, ParliamentHeroInfo> datas = new Dictionary<string, ParliamentHeroInfo>();

    public void BuildDB(object res)
    {
        parse.Parse<ParliamentHeroInfo, string>(res as Hashtable, "ID", out datas);
    }

    public ParliamentHeroInfo Get(string id)
    {
        ParliamentHeroInfo info;
        datas.TryGetValue(id, out info);
        return info;
    }

    public void Clear()
    {
        datas.Clear();
    }
}
