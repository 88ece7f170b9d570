/// <summary>
/// Kingdoms have ids below PIT_WORLD_ID; the pit worlds are numbered from it on.
/// </summary>
public static class MapUtils
{
    public const long PIT_WORLD_ID = 10000;

    public static readonly string[] CityPrefabNames = { "city_1", "city_2", "city_3", "city_4", "city_5" };

    public static bool IsPitWorld(long worldId)
    {
        return worldId >= PIT_WORLD_ID;
    }

    /// <summary>
    /// Only the player's own kingdom and the pit can be reached from the map.
    /// </summary>
    public static bool CanGotoTarget(long worldId)
    {
        return IsPitWorld(worldId) || worldId == PlayerData.inst.CityData.Location.K;
    }
}
