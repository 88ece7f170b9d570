public class WorldBossStaticInfo
{
    public long internalId;
    [Config(Name = "name")]
    public string Name;
    [Config(Name = "level")]
    public int Level;

    public string LocalName
    {
        get { return Utils.XLAT(Name); }
    }
}
