using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The alliances the player can see, by alliance id.
    /// </summary>
    public class AllianceDB
    {
        private Dictionary<long, AllianceData> _datas = new Dictionary<long, AllianceData>();

        public event Action<long> onDataChanged;

        public AllianceData Get(long allianceId)
        {
            AllianceData data;
            _datas.TryGetValue(allianceId, out data);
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
                if (DatabaseTools.UpdateData(orgData, "alliance_id", out id))
                {
                    AllianceData data;
                    if (!_datas.TryGetValue(id, out data))
                    {
                        data = new AllianceData();
                        _datas.Add(id, data);
                    }
                    data.Decode(orgData);
                    if (onDataChanged != null)
                    {
                        onDataChanged(id);
                    }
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
                if (DatabaseTools.UpdateData(orgData, "alliance_id", out id))
                {
                    _datas.Remove(id);
                }
            }
        }
    }
}
