/*
 * One alliance stat value, read from the row's "value" field on decode.
 */
using System.Collections;

namespace DB
{
    public class AllianceInfoStatsData : BaseData
    {
        public long value;

        public override void Decode(Hashtable data)
        {
            DatabaseTools.UpdateData(data, "value", ref value);
        }
    }
}
