public class Unit_StatisticsInfo
{
    public long internalId;
    [Config(Name = "id")]
    public string ID;
    [Config(Name = "type")]
    public string Type;
    [Config(Name = "class")]
    public string Class;
    [Config(Name = "level")]
    public int Level;
    [Config(Name = "from_building")]
    public string FromBuildingType;
    [Config(Name = "gather_capacity")]
    public float GatherCapacity;
    [Config(Name = "upkeep")]
    public double Upkeep;
    [Config(Name = "tier")]
    public int Troop_Tier;
    [Config(Name = "priority")]
    public int Priority;
    [Config(Name = "icon")]
    public string Troop_ICON;
    [Config(Name = "loc_name_id")]
    public string Troop_Name_LOC_ID;
    [Config(Name = "speed")]
    public float Speed;
}
