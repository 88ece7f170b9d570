/// <summary>
/// Keeps whether an idle-hint button stands on some building, so one shows at a time.
/// </summary>
public class BuildingHintManager
{
    private static BuildingHintManager _instance;

    public static BuildingHintManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildingHintManager();
            }
            return _instance;
        }
    }

    public bool Hashint;

    public void Init()
    {
        Hashint = false;
    }

    public void Dispose()
    {
        Hashint = false;
    }
}
