public static class MapUtils
{
    private const long PIT_WORLD_ID_START = 100000;

    public static bool IsPitWorld(long worldId)
    {
        return worldId >= PIT_WORLD_ID_START;
    }

    /// <summary>
    /// The world map shows only the kingdom the player's city is in.
    /// </summary>
    public static bool CanGotoTarget(long worldId)
    {
        return worldId == PlayerData.inst.CityData.Location.K;
    }
}
