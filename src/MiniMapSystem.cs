/// <summary>
/// Lazily created single instance holding a mini-map camera reference that is set from outside.
/// </summary>
public class MiniMapSystem
{
    private static MiniMapSystem _instance;

    public MiniMapCamera TheCamera;

    public static MiniMapSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MiniMapSystem();
            }
            return _instance;
        }
    }
}
