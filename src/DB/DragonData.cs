namespace DB
{
    public class DragonData : BaseData
    {
        public enum Tendency
        {
        }

        public long uid;
        public long Level;
    }
}
