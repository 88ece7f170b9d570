/// <summary>
/// The world map: its march views and its camera target. It is up in the world and pit modes.
/// </summary>
public class PVPSystem
{
    private static PVPSystem _instance;

    public TroopViewManager troopViewManager = new TroopViewManager();

    public PVPMap Map = new PVPMap();

    public bool Shown;

    public static PVPSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new PVPSystem();
            }
            return _instance;
        }
    }

    public bool IsReady
    {
        get { return IsAvailable; }
    }

    public bool IsAvailable
    {
        get
        {
            return GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PVPMode
                || GameEngine.Instance.CurrentGameMode == GameEngine.GameMode.PitMode;
        }
    }

    public void Show(bool show)
    {
        Shown = show;
    }
}
