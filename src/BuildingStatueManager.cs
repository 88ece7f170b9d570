/// <summary>
/// Singleton whose GetStatueUnlockLevel reads the building_statue_unlock_level game config entry as
/// an int.
/// </summary>
public class BuildingStatueManager
{
    private static BuildingStatueManager _instance;

    public static BuildingStatueManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildingStatueManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 0 when the statue is not in the game.
    /// </summary>
    public int GetStatueUnlockLevel()
    {
        GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("building_statue_unlock_level");
        return info == null ? 0 : info.ValueInt;
    }
}
