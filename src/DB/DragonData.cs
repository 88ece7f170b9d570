namespace DB
{
    public class DragonData : BaseData
    {
        public long uid;
        public long Level;
    }
}
