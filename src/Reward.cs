/*
 * Holds reward ids mapped to amounts read from one config row, and hands them back as id/value
 * pairs, optionally sorted by numeric id.
 */
using System.Collections;
using System.Collections.Generic;

public class Reward
{
    public class RewardsValuePair
    {
        public long internalID;
        public int value;
    }

    public Dictionary<string, int> rewards = new Dictionary<string, int>();

    public void Parse(ArrayList headers, ArrayList row)
    {
        // Scans the numbered column pairs reward_id_1, reward_id_2 and onward, stopping at the
        // first index whose reward_id header is absent; an empty or "0" id is skipped, and a
        // repeated id keeps the last value.
        for (int i = 1; ConfigManager.GetIndex(headers, "reward_id_" + i) >= 0; i++)
        {
            string id = ConfigManager.GetString(row, ConfigManager.GetIndex(headers, "reward_id_" + i));
            if (id != string.Empty && id != "0")
            {
                rewards[id] = ConfigManager.GetInt(row, ConfigManager.GetIndex(headers, "reward_value_" + i));
            }
        }
    }

    public List<RewardsValuePair> GetRewards()
    {
        List<RewardsValuePair> list = new List<RewardsValuePair>();
        foreach (KeyValuePair<string, int> reward in rewards)
        {
            RewardsValuePair pair = new RewardsValuePair();
            // A key that is not a whole number leaves internalID at 0.
            long.TryParse(reward.Key, out pair.internalID);
            pair.value = reward.Value;
            list.Add(pair);
        }
        return list;
    }

    public List<RewardsValuePair> GetRewardsBySort()
    {
        List<RewardsValuePair> list = GetRewards();
        // Numeric order, so ids "300" and "12" come back as 12 then 300.
        list.Sort((a, b) => a.internalID.CompareTo(b.internalID));
        return list;
    }
}
