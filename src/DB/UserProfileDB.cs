/*
 * A flat profile of key-value pairs merged from server rows and read back as longs.
 */
using System.Collections;

namespace DB
{
    public class UserProfileDB
    {
        private Hashtable _profile = new Hashtable();

        public long Get(string key)
        {
            long value = 0;
            // Starting from 0, any parsed nonzero number is written, so the call yields the stored
            // value.
            DatabaseTools.UpdateData(_profile, key, ref value);
            // Returns 0 when the key is missing, unparsable or holds 0.
            return value;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
            {
                return;
            }
            foreach (object row in rows)
            {
                // Rows that are not tables are skipped.
                Hashtable hashtable = row as Hashtable;
                if (hashtable != null)
                {
                    foreach (DictionaryEntry entry in hashtable)
                    {
                        // Later rows overwrite earlier ones for the same key.
                        _profile[entry.Key] = entry.Value;
                    }
                }
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
        }
    }
}
