namespace DB
{
    public class MarchData : BaseData
    {
        public long marchId;
        public long worldId;
    }
}
