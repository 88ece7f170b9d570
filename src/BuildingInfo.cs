/// <summary>
/// One level of one building type; resource buildings produce GenerateRate an hour up to Storage.
/// </summary>
public class BuildingInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "level")]
    public long Building_Lvl;
    [Config(Name = "image")]
    public string Building_ImagePath;
    [Config(Name = "zone")]
    public string City_Zone;
    [Config(Name = "generate")]
    public double GenerateRate;
    [Config(Name = "storage")]
    public double Storage;
    [Config(Name = "troops")]
    public long Troops;
    [Config(Name = "power")]
    public long Power;
}
