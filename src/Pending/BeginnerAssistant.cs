public class BeginnerAssistant
{
    private static BeginnerAssistant _instance;

    public static BeginnerAssistant Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BeginnerAssistant();
            }
            return _instance;
        }
    }

    public static long FAKE_MARCH_ID;

    public void ToViewMarch()
    {
    }

    public void LoadData()
    {
    }
}
