public static class AllianceBuildUtils
{
    /// <summary>
    /// The player has joined a fortress's garrison when one of the troops in it is theirs.
    /// </summary>
    public static bool HasJoin(AllianceFortressData data)
    {
        return data.troops.ContainsKey(PlayerData.inst.uid);
    }
}
