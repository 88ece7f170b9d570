/*
 * A dragon skill's level, kept as it is when a row's level is missing, unparsable or unchanged.
 */
using System.Collections;

namespace DB
{
    public class DragonSkillData : BaseData
    {
        public long level;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "level", ref level);
        }
    }
}
