using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The marches the player can see, by march id.
    /// </summary>
    public class MarchDB
    {
        private Dictionary<long, MarchData> _datas = new Dictionary<long, MarchData>();

        public MarchData Get(long marchId)
        {
            MarchData data;
            _datas.TryGetValue(marchId, out data);
            return data;
        }

        public List<MarchData> GetMarchListByUserId(long uid, bool includeRally)
        {
            List<MarchData> list = new List<MarchData>();
            foreach (MarchData data in _datas.Values)
            {
                if (data.ownerUid == uid)
                {
                    list.Add(data);
                }
            }
            return list;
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
                if (DatabaseTools.UpdateData(orgData, "march_id", out id))
                {
                    MarchData data;
                    if (!_datas.TryGetValue(id, out data))
                    {
                        data = new MarchData();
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
                if (DatabaseTools.UpdateData(orgData, "march_id", out id))
                {
                    _datas.Remove(id);
                }
            }
        }
    }
}
