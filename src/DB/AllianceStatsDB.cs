/*
 * Keys alliance stats by alliance id and stat name joined with a colon, so Get(7, "power") asks
 * for "7:power", the same key KeyOf builds from a row.
 */
using System.Collections;

namespace DB
{
    public class AllianceStatsDB : KeyedDB<string, AllianceInfoStatsData>
    {
        public AllianceStatsDB() : base("name")
        {
        }

        protected override string KeyOf(Hashtable row)
        {
            return row["alliance_id"] + ":" + row["name"];
        }

        public AllianceInfoStatsData Get(long allianceId, string name)
        {
            return Get(allianceId + ":" + name);
        }
    }
}
