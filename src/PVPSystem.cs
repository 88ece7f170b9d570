public class PVPSystem
{
    private static PVPSystem _instance;

    public PVPMap Map = new PVPMap();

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
}
