using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The rallies the player can see, by rally id.
    /// </summary>
    public class RallyDB
    {
        private Dictionary<long, RallyData> _datas = new Dictionary<long, RallyData>();

        public RallyData Get(long rallyId)
        {
            RallyData data;
            _datas.TryGetValue(rallyId, out data);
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
                if (DatabaseTools.UpdateData(orgData, "rally_id", out id))
                {
                    RallyData data;
                    if (!_datas.TryGetValue(id, out data))
                    {
                        data = new RallyData();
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
                if (DatabaseTools.UpdateData(orgData, "rally_id", out id))
                {
                    _datas.Remove(id);
                }
            }
        }
    }
}
