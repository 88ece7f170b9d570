public class TutorialManager
{
    public enum ABTestType
    {
        Basic = 0,
        Second
    }

    private static TutorialManager _instance;

    public ABTestType Resolution = ABTestType.Second;
    public long CityMapType;
    public bool IsRunning;

    public static TutorialManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialManager();
            }
            return _instance;
        }
    }
}
