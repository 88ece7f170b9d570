using System.Collections;

namespace DB
{
    public class StatsData : BaseData
    {
        public long count;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "count", ref count);
        }
    }
}
