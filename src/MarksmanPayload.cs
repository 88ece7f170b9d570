/// <summary>
/// Lazily created single instance that loads a texture from a path through BuilderFactory with
/// fixed extra arguments.
/// </summary>
public class MarksmanPayload
{
    private static MarksmanPayload _instance;

    public static MarksmanPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MarksmanPayload();
            }
            return _instance;
        }
    }

    public void FeedMarksmanTexture(UITexture texture, string path)
    {
        BuilderFactory.Instance.HandyBuild(texture, path, null, true, false, string.Empty);
    }
}
