/*
 * Keeps market-place rows in a dictionary keyed by each row's decoded MarketPlaceDataKey. An
 * update decodes a row once to learn its key, merges it into any existing entry and fires
 * onDataUpdate for every row. A removal drops the entry for each row's key and fires onDataChanged
 * only when something was actually removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
    /// <summary>
    /// The goods alliance members ask for, one row a member and trade group.
    /// </summary>
    public class MarketPlaceDB
    {
        private Dictionary<MarketPlaceDataKey, MarketPlaceData> _datas = new Dictionary<MarketPlaceDataKey, MarketPlaceData>();

        public event Action<MarketPlaceDataKey> onDataUpdate;
        public event Action<MarketPlaceDataKey> onDataChanged;

        public List<MarketPlaceData> GetMarketPlaceDatas(long uid)
        {
            List<MarketPlaceData> list = new List<MarketPlaceData>();
            foreach (MarketPlaceData data in _datas.Values)
            {
                // Filtering on the key's Uid gathers every row of one member.
                if (data.DataKey.Uid == uid)
                {
                    list.Add(data);
                }
            }
            return list;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            foreach (Hashtable row in Rows(orgDatas))
            {
                MarketPlaceData data = new MarketPlaceData();
                data.Decode(row);
                MarketPlaceData old;
                // An existing entry is reused and decoded again, so references already handed out
                // see the new values.
                if (_datas.TryGetValue(data.DataKey, out old))
                {
                    data = old;
                    data.Decode(row);
                }
                _datas[data.DataKey] = data;
                if (onDataUpdate != null)
                {
                    onDataUpdate(data.DataKey);
                }
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            foreach (Hashtable row in Rows(orgDatas))
            {
                MarketPlaceData data = new MarketPlaceData();
                data.Decode(row);
                if (_datas.Remove(data.DataKey) && onDataChanged != null)
                {
                    onDataChanged(data.DataKey);
                }
            }
        }

        private static IEnumerable Rows(object orgDatas)
        {
            ArrayList rows = orgDatas as ArrayList;
            // Anything but an ArrayList yields no rows, and elements that are not Hashtables are
            // skipped.
            return rows == null ? (IEnumerable)new ArrayList() : rows.ToArray().OfType<Hashtable>();
        }
    }
}
