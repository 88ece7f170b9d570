/*
 * Keeps world boss rows keyed by their long "internalId" column, loaded by BuildDB through
 * ConfigParse from a Hashtable resource. Clear swaps in a new empty dictionary, and GetData
 * returns null for an unknown id.
 */
using System.Collections;
using System.Collections.Generic;

public class ConfigWorldBoss
{
    private Dictionary<long, WorldBossStaticInfo> _datas = new Dictionary<long, WorldBossStaticInfo>();
    private ConfigParse _parse = new ConfigParse();

    public void Clear()
    {
        _datas = new Dictionary<long, WorldBossStaticInfo>();
    }

    public void BuildDB(object res)
    {
        _parse.Parse<WorldBossStaticInfo, long>(res as Hashtable, "internalId", out _datas);
    }

    public WorldBossStaticInfo GetData(long internalId)
    {
        WorldBossStaticInfo info;
        _datas.TryGetValue(internalId, out info);
        return info;
    }
}
