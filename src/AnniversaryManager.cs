/// <summary>
/// Lazily created singleton exposing an OnGameReady hook for the anniversary feature.
/// </summary>
public class AnniversaryManager
{
    private static AnniversaryManager _instance;

    public static AnniversaryManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnniversaryManager();
            }
            return _instance;
        }
    }

    public void OnGameReady()
    {
    }
}
