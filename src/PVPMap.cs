/// <summary>
/// The kingdom map. Where to go and whether to ring the target is set before the map opens, and
/// read once it is there.
/// </summary>
public class PVPMap
{
    public static Coordinate PendingGotoRequest;
    public static bool ShowCircle;
    public static Coordinate CircleLocation;

    public Coordinate CurrentLocation { get; private set; }

    public UnityEngine.Transform Resources;

    public bool IsTeleportMode { get; private set; }

    public void GotoLocation(Coordinate location, bool smooth = true)
    {
        CurrentLocation = location;
    }

    public void EnterTeleportMode(Coordinate target, TeleportMode mode)
    {
        IsTeleportMode = true;
    }
}
