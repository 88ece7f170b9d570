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
                return;
            }
            troops = new Dictionary<string, Unit>();
            totalCount = 0;
            foreach (DictionaryEntry entry in orgData)
            {
                string id = entry.Key.ToString();
                int count = (int)System.Convert.ToInt64(entry.Value);
                Unit_StatisticsInfo definition = ConfigManager.inst.DB_Unit_Statistics.GetData(id);
                troops[id] = definition != null ? new Unit(definition, count) : new Unit(id, 0, count);
                totalCount += count;
            }
        }
    }
}
