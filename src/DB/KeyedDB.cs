using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    public class KeyedDB<TKey, T> where T : BaseData, new()
    {
        private string _keyField;
        private Dictionary<TKey, T> _datas = new Dictionary<TKey, T>();

        public KeyedDB(string keyField)
        {
            _keyField = keyField;
        }

        public Dictionary<TKey, T> Datas
        {
            get { return _datas; }
        }

        public T Get(TKey key)
        {
            T data;
            _datas.TryGetValue(key, out data);
            return data;
        }

        protected virtual TKey KeyOf(Hashtable row)
        {
            return (TKey)Convert.ChangeType(row[_keyField], typeof(TKey));
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            foreach (Hashtable row in Rows(orgDatas))
            {
                TKey key = KeyOf(row);
                T data = Get(key) ?? new T();
                data.Decode(row);
                _datas[key] = data;
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            foreach (Hashtable row in Rows(orgDatas))
            {
                _datas.Remove(KeyOf(row));
            }
        }

        private static IEnumerable<Hashtable> Rows(object orgDatas)
        {
            ArrayList rows = orgDatas as ArrayList;
            if (rows == null)
            {
                yield break;
            }
            foreach (object row in rows)
            {
                Hashtable hashtable = row as Hashtable;
                if (hashtable != null)
                {
                    yield return hashtable;
                }
            }
        }
    }
}
