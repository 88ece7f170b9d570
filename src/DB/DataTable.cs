/*
 * Applies server rows to a dictionary of row objects: UpdateDatas and RemoveDatas take the raw
 * value of one reply key, keep only Hashtable rows that carry the key column, and derive each
 * row's key through KeyOf. Subclasses supply Decode and may override KeyOf, OnUpdated and
 * OnRemoved.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// Player table rows keyed by one column; an update decodes a row in place or adds it.
    /// </summary>
    public abstract class DataTable<TKey, TData> where TData : new()
    {
        private readonly string _keyField;

        public Dictionary<TKey, TData> Datas = new Dictionary<TKey, TData>();

        protected DataTable(string keyField)
        {
            _keyField = keyField;
        }

        public TData Get(TKey key)
        {
            TData data;
            Datas.TryGetValue(key, out data);
            return data;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            foreach (Hashtable row in Rows(orgDatas, _keyField))
            {
                TKey key = KeyOf(row);
                TData data;
                // A new row object is added before Decode, so OnUpdated finds it already in Datas,
                // with created true only the first time a key is seen.
                bool created = !Datas.TryGetValue(key, out data);
                if (created)
                {
                    data = new TData();
                    Datas.Add(key, data);
                }
                // Decode writes onto the existing object, so references already held by listeners
                // see the new values.
                Decode(data, row);
                OnUpdated(key, data, created);
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            foreach (Hashtable row in Rows(orgDatas, _keyField))
            {
                TKey key = KeyOf(row);
                TData data;
                // Keys not present are skipped silently, and OnRemoved runs only after the entry
                // is gone from Datas.
                if (Datas.TryGetValue(key, out data))
                {
                    Datas.Remove(key);
                    OnRemoved(key, data);
                }
            }
        }

        protected virtual TKey KeyOf(Hashtable row)
        {
            // Convert.ChangeType turns a boxed long 5 into int 5 for an int-keyed table, and a
            // number into a string for a string-keyed one.
            return (TKey)Convert.ChangeType(row[_keyField], typeof(TKey));
        }

        protected abstract void Decode(TData data, Hashtable row);

        protected virtual void OnUpdated(TKey key, TData data, bool created)
        {
        }

        protected virtual void OnRemoved(TKey key, TData data)
        {
        }

        private static List<Hashtable> Rows(object orgDatas, string key)
        {
            List<Hashtable> rows = new List<Hashtable>();
            ArrayList array = orgDatas as ArrayList;
            if (array != null)
            {
                foreach (object row in array)
                {
                    // Rows whose key column is missing or null are dropped here, so KeyOf never
                    // sees them.
                    if (row is Hashtable && ((Hashtable)row)[key] != null)
                    {
                        rows.Add((Hashtable)row);
                    }
                }
            }
            return rows;
        }
    }
}
