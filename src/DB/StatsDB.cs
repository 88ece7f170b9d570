using System.Collections;

namespace DB
{
    /// <summary>
    /// The player's named counters, such as the last level a level-up was shown for.
    /// </summary>
    public class StatsDB : DataTable<string, StatsData>
    {
        public StatsDB() : base("name")
        {
        }

        protected override void Decode(StatsData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "name", ref data.name);
            DatabaseTools.UpdateData(row, "count", ref data.count);
        }
    }
}
