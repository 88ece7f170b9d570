using System.Collections;

namespace DB
{
    public class HeroData : BaseData
    {
        public long level;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "level", ref level);
        }
    }
}
