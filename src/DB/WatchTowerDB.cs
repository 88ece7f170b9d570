/*
 * Merges watchtower entries from server rows into one flat table and removes them by key.
 */
using System.Collections;

namespace DB
{
    /// <summary>
    /// The watchtower's warnings of marches toward the player's city: "world:uid:march" → alert
    /// value.
    /// </summary>
    public class WatchTowerDB
    {
        public Hashtable Datas = new Hashtable();

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            // orgDatas must be an ArrayList of Hashtables, because the casts throw otherwise.
            foreach (Hashtable row in (ArrayList)orgDatas)
            {
                foreach (DictionaryEntry entry in row)
                {
                    Datas[entry.Key] = entry.Value;
                }
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            foreach (Hashtable row in (ArrayList)orgDatas)
            {
                foreach (DictionaryEntry entry in row)
                {
                    // Only keys matter here; the values in removal rows are ignored.
                    Datas.Remove(entry.Key);
                }
            }
        }
    }
}
