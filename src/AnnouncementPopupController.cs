/// <summary>
/// Lazily created singleton whose ShowAnnouncementPopup is the entry point for announcement popups.
/// </summary>
public class AnnouncementPopupController
{
    private static AnnouncementPopupController _instance;

    public static AnnouncementPopupController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnnouncementPopupController();
            }
            return _instance;
        }
    }

    public void ShowAnnouncementPopup()
    {
    }
}
