using System.Collections;

namespace DB
{
    public class MarchDB : DataTable<long, MarchData>
    {
        public MarchDB() : base("march_id")
        {
        }

        protected override void Decode(MarchData data, Hashtable row)
        {
            DatabaseTools.UpdateData(row, "march_id", ref data.marchId);
            DatabaseTools.UpdateData(row, "world_id", ref data.worldId);
        }
    }
}
