/// <summary>
/// Lazily created single instance; the avatar method has an empty body, so calling it changes
/// nothing.
/// </summary>
public class LordTitlePayload
{
    private static LordTitlePayload _instance;

    public static LordTitlePayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LordTitlePayload();
            }
            return _instance;
        }
    }

    public void ApplyUserAvator(UITexture texture, long titleId, int style)
    {
    }
}
