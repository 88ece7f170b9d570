/*
 * Holds, for each rally slot level from 0 to 100, the required item and its count, taken from rows
 * whose id is "rally_slot_" followed by the level. BuildDB writes both values at the same index of
 * two parallel arrays. Levels with no row keep 0, and the getters return INVALID_ID or 0 for
 * levels past the arrays.
 */
using System.Collections;
using System.Collections.Generic;

public class ConfigRallySlot
{
    /// <summary>
    /// Linked with config rally slot 
    /// </summary>
    public const int MAX_SLOT_NUM = 101;
    public const int INVALID_ID = 0;
    const string PRE_ID = "rally_slot_";

    /// <summary>
    /// Parallel arrays indexed by slot level; entries BuildDB never sets stay 0, which equals
    /// INVALID_ID.
    /// </summary>
    int[] itemRequireInternal = new int[MAX_SLOT_NUM];
    int[] itemRequireCount = new int[MAX_SLOT_NUM];

    public void BuildDB(System.Object res)
    {
        Hashtable hashtable = res as Hashtable;
        if (hashtable == null)
        {
            D.error("{0} load error: res is not a hashtable", GetType());
            return;
        }
        ArrayList headers = hashtable["headers"] as ArrayList;
        if (headers == null)
        {
            D.error("{0} load error: headers not a hashtable", GetType());
            return;
        }
        int id_index = ConfigManager.GetIndex(headers, "id");
        int req_id_1_index = ConfigManager.GetIndex(headers, "req_id_1");
        int req_value_1_index = ConfigManager.GetIndex(headers, "req_value_1");
        hashtable.Remove("headers");

        int index;
        // Row keys are not parsed here; the level comes only from the id column.
        foreach (object key in hashtable.Keys)
        {
            ArrayList row = hashtable[key] as ArrayList;
            if (row == null)
            {
                continue;
            }
            string id_string = ConfigManager.GetString(row, id_index);
            // Drops the prefix length and parses the rest: "rally_slot_12" fills index 12, and a
            // suffix that is not an integer skips the row.
            if (int.TryParse(id_string.Remove(0, PRE_ID.Length), out index))
            {
                itemRequireInternal[index] = ConfigManager.GetInt(row, req_id_1_index);
                itemRequireCount[index] = ConfigManager.GetInt(row, req_value_1_index);
            }
        }
    }
    public int GetItemRequrieInternal(int level)
    {
        // Levels 0..100 are read; a negative level throws.
        if (level < MAX_SLOT_NUM)
        {
            return itemRequireInternal[level];
        }
        else
        {
            return INVALID_ID;
        }
    }


    public int GetItemRequireCount(int level)
    {
        // Same bounds rule as GetItemRequrieInternal, returning 0 for levels past 100.
        if (level < MAX_SLOT_NUM)
        {
            return itemRequireCount[level];
        }
        else
        {
            return 0;
        }
    }
}
