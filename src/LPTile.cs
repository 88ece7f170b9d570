/// <summary>
/// Plain data holding k, x and y values plus a circle flag.
/// </summary>
public class LPTile
{
    public long k;
    public long x;
    public long y;
    public bool circle;
}
