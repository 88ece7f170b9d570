/*
 * Pairs a stat name with its count.
 */
namespace DB
{
    public class StatsData : BaseData
    {
        public string name;
        public long count;
    }
}
