/// <summary>
/// Holds a K, X, Y triple of longs; zero has all three set to 0.
/// </summary>
public struct Coordinate
{
    public long K;
    public long X;
    public long Y;

    public static readonly Coordinate zero = new Coordinate(0, 0, 0);

    public Coordinate(long k, long x, long y)
    {
        K = k;
        X = x;
        Y = y;
    }
}
