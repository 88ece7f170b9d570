public static class DragonPhantomUtils
{
    /// <summary>
    /// The phantom needs a dragon.
    /// </summary>
    public static bool CheckPhantomAvailable()
    {
        return PlayerData.inst.dragonData != null;
    }
}
