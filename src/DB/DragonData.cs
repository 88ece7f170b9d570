using System.Collections;

namespace DB
{
    public class DragonData : BaseData
    {
        public enum Tendency
        {
        }

        public long Level;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "level", ref Level);
        }
    }
}
