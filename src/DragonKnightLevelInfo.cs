/// <summary>
/// Config row mapping a dragon knight level to its dungeon maximum stamina.
/// </summary>
public class DragonKnightLevelInfo
{
    public long internalId;
    [Config(Name = "level")]
    public long Level;
    [Config(Name = "dungeon_max_stamina")]
    public long DugeonMaxStamina;
}
