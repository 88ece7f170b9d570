/*
 * Reads an achievement's state from the "state" field of a decoded row.
 */
using System.Collections;

namespace DB
{
    public class AchievementData : BaseData
    {
        public long State;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "state", ref State);
        }
    }
}
