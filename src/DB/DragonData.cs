namespace DB
{
    public class DragonData : BaseData
    {
        public enum Tendency
        {
        }
    }
}
