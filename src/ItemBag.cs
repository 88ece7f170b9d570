/*
 * A lazily created single store of item counts keyed by item id string, which Decode replaces
 * wholesale. Counts are read by numeric id or by the item config's string id. It also works out
 * the gold needed to finish a job early.
 */
using System.Collections;
using DB;

public class ItemBag
{
    public enum ItemType
    {
        chest,
        altar_summon,
        building_speedup
    }

    private static ItemBag _instance;

    /// <summary>
    /// Gold to finish a job at once: one gold a started minute of the time left past the free time.
    /// </summary>
    public static int CalculateCost(long leftTime, int freeTime, long jobId)
    {
        long time = leftTime - freeTime;
        // For example, 200 seconds left with 30 free gives 170, and (170+59)/60 gives 3 gold.
        // Thirty seconds or less left costs 0.
        return time <= 0 ? 0 : (int)((time + 59) / 60);
    }

    private Hashtable _counts = new Hashtable();

    public static ItemBag Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ItemBag();
            }
            return _instance;
        }
    }

    public void Decode(object orgData)
    {
        // Data that is not a hashtable leaves an empty bag.
        _counts = orgData as Hashtable ?? new Hashtable();
    }

    public long GetItemCount(long itemId)
    {
        long count = 0;
        DatabaseTools.UpdateData(_counts, itemId.ToString(), ref count);
        return count;
    }

    public long GetItemCount(string id)
    {
        ItemStaticInfo info = ConfigManager.inst.DB_Items.GetItem(id);
        // An id not found in the item config counts as 0.
        return info == null ? 0 : GetItemCount(info.internalId);
    }
}
