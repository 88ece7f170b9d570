public class DragonKnightData
{
    public long Level;
}
