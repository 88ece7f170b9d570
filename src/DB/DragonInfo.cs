namespace DB
{
    public class DragonInfo
    {
        public long level;
        public DragonData.Tendency tendency;
    }
}
