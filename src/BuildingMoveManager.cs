/// <summary>
/// Lazily created singleton exposing a Dispose hook for building moves.
/// </summary>
public class BuildingMoveManager
{
    private static BuildingMoveManager _instance;

    public static BuildingMoveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildingMoveManager();
            }
            return _instance;
        }
    }

    public void Dispose()
    {
    }
}
