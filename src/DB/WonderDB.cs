using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The thrones, one a kingdom, by world id.
    /// </summary>
    public class WonderDB
    {
        private Dictionary<long, WonderData> _datas = new Dictionary<long, WonderData>();

        public WonderData Get(long worldId)
        {
            WonderData data;
            _datas.TryGetValue(worldId, out data);
            return data;
        }

        public void UpdateDatas(object orgDatas, long updateTime)
        {
            ArrayList dataArray = orgDatas as ArrayList;
            if (dataArray == null)
            {
                return;
            }
            foreach (object orgData in dataArray)
            {
                long id;
                if (DatabaseTools.UpdateData(orgData, "world_id", out id))
                {
                    WonderData data;
                    if (!_datas.TryGetValue(id, out data))
                    {
                        data = new WonderData();
                        _datas.Add(id, data);
                    }
                    data.Decode(orgData);
                }
            }
        }

        public void RemoveDatas(object orgDatas, long updateTime)
        {
            ArrayList dataArray = orgDatas as ArrayList;
            if (dataArray == null)
            {
                return;
            }
            foreach (object orgData in dataArray)
            {
                long id;
                if (DatabaseTools.UpdateData(orgData, "world_id", out id))
                {
                    _datas.Remove(id);
                }
            }
        }
    }
}
