public struct WorldCoordinate
{
    public int X;
    public int Y;

    public WorldCoordinate(int x, int y)
    {
        X = x;
        Y = y;
    }
}
