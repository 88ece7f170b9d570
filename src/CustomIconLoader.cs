/// <summary>
/// Creates one shared instance on first access; requestCustomIcon passes the texture and path on to
/// BuilderFactory's HandyBuild.
/// </summary>
public class CustomIconLoader
{
    private static CustomIconLoader _instance;

    public static CustomIconLoader Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CustomIconLoader();
            }
            return _instance;
        }
    }

    public void requestCustomIcon(UITexture texture, string path, string url)
    {
        BuilderFactory.Instance.HandyBuild(texture, path);
    }
}
