public class WorldBossData
{
    public long configId;
}
