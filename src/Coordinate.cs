public struct Coordinate
{
    public long K;
    public long X;
    public long Y;

    public Coordinate(long k, long x, long y)
    {
        K = k;
        X = x;
        Y = y;
    }
}
