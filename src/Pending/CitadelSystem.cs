public class CitadelSystem
{
    public static CitadelSystem inst;

    public PublicHUD mPublicHUD;
}
