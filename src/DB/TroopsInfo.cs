/*
 * Troop counts by unit id, with their total, rebuilt from a row's troops table.
 */
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class TroopsInfo
    {
        public Dictionary<string, Unit> troops = new Dictionary<string, Unit>();
        public long totalCount;

        public void Decode(Hashtable orgData)
        {
            if (orgData == null)
            {
                // A null table leaves the previous troops and total in place.
                return;
            }
            troops = new Dictionary<string, Unit>();
            totalCount = 0;
            ArrayList keys = new ArrayList(orgData.Keys);
            keys.Sort();
            foreach (object key in keys)
            {
                string id = key.ToString();
                // Each count passes through long and is narrowed to int.
                int count = (int)System.Convert.ToInt64(orgData[key]);
                Unit_StatisticsInfo definition = ConfigManager.inst.DB_Unit_Statistics.GetData(id);
                // Ids missing from the unit config still get a Unit, built from the id alone.
                troops[id] = definition != null ? new Unit(definition, count) : new Unit(id, 0, count);
                // For example, {"a": 3, "b": 5} gives a total of 8.
                totalCount += count;
            }
        }
    }
}
