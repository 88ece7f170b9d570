/// <summary>
/// Singleton for anniversary entrance checks: whether the super-login calendar activity may show,
/// and whether this player's stored open flag is 1.
/// </summary>
public class AnniversaryEntrancePayload
{
    private static AnniversaryEntrancePayload _instance;

    public static AnniversaryEntrancePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnniversaryEntrancePayload();
            }
            return _instance;
        }
    }

    public bool IsAnniversaryCalendarExisting()
    {
        return SuperLoginPayload.Instance.CanActivityShow("super_log_in_anniversary_2");
    }

    public bool HasEverOpenedAnniversaryOpenPopup()
    {
        // Only the value 1 counts; a missing entry reads as 0.
        return PlayerPrefsEx.GetIntByUid("second_anniversary_open_time", 0) == 1;
    }
}
