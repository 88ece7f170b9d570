public class SuperLoginPayload
{
    private static SuperLoginPayload _instance;

    public static SuperLoginPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SuperLoginPayload();
            }
            return _instance;
        }
    }

    public bool CanActivityShow(string activityName)
    {
        return false;
    }

    public bool HasClaimedRewardToday()
    {
        return false;
    }
}
