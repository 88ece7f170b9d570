/// <summary>
/// A lazily created single holder for the loading announcement text, which is null until set.
/// </summary>
public class GameLoadingAnnouncementPayload
{
    static GameLoadingAnnouncementPayload instance;

    public string AnnouncementContent { get; set; }

    public static GameLoadingAnnouncementPayload Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameLoadingAnnouncementPayload();
            }
            return instance;
        }
    }
}
