/// <summary>
/// Lazily created single instance that reports the level at which the tower opens, read from game
/// config.
/// </summary>
public class MerlinTowerPayload
{
    private static MerlinTowerPayload _instance;

    public static MerlinTowerPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MerlinTowerPayload();
            }
            return _instance;
        }
    }

    public int OpenLevel
    {
        get
        {
            GameConfigInfo info = ConfigManager.inst.DB_GameConfig.GetData("merlin_tower_open_level");
            // Without the config entry the result is int.MaxValue, so no level reaches it.
            return info == null ? int.MaxValue : info.ValueInt;
        }
    }
}
