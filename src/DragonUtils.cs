public static class DragonUtils
{
    /// <summary>
    /// The model of the dragon's age at its level.
    /// </summary>
    public static DragonViewData GetDragonViewData(DB.DragonData data)
    {
        return GetDragonViewData(0, data.Level, 0, false);
    }

    /// <summary>
    /// A march's dragon: the model of its age at the level, whatever its tendency, the opening's
    /// use or a phantom.
    /// </summary>
    public static DragonViewData GetDragonViewData(int tendency, long level, int cinematic, bool isPhantom)
    {
        DB.DragonInfo info = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(level);
        return new DragonViewData { path = "Prefab/Dragon/dragon_" + (info == null ? 1 : info.age) };
    }
}
