/// <summary>
/// Lazily created single instance whose notification check has an empty body, so calling it has no
/// effect.
/// </summary>
public class NotificationManager
{
    private static NotificationManager _instance;

    public static NotificationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NotificationManager();
            }
            return _instance;
        }
    }

    public void CheckNotificationData()
    {
    }
}
