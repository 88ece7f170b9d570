public class ActivitySevenDayPayload
{
    private static ActivitySevenDayPayload _instance;

    public static ActivitySevenDayPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ActivitySevenDayPayload();
            }
            return _instance;
        }
    }

    public void AutoOpenActivitySevenDayDlg()
    {
    }
}
