/// <summary>
/// The world map's camera: the location it is centred on.
/// </summary>
public class PVPMap
{
    public Coordinate CurrentLocation { get; private set; }

    public void GotoLocation(Coordinate location, bool smooth = true)
    {
        CurrentLocation = location;
    }
}
