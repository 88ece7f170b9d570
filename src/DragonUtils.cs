public static class DragonUtils
{
    /// <summary>
    /// The model of the dragon's age at its level.
    /// </summary>
    public static DragonViewData GetDragonViewData(DB.DragonData data)
    {
        DB.DragonInfo info = ConfigManager.inst.DB_ConfigDragon.GetDragonInfoByLevel(data.Level);
        return new DragonViewData { path = "Prefab/Dragon/dragon_" + (info == null ? 1 : info.age) };
    }
}
