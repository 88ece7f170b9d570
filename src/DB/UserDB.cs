using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
    /// <summary>
    /// The players the player can see, by uid.
    /// </summary>
    public class UserDB
    {
        private Dictionary<long, UserData> _datas = new Dictionary<long, UserData>();

        public event Action<long> onDataChanged;

        public UserData Get(long uid)
        {
            UserData data;
            _datas.TryGetValue(uid, out data);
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
                if (DatabaseTools.UpdateData(orgData, "uid", out id))
                {
                    UserData data;
                    if (!_datas.TryGetValue(id, out data))
                    {
                        data = new UserData();
                        _datas.Add(id, data);
                    }
                    data.Decode(orgData);
                    if (id == PlayerData.inst.uid)
                    {
                        PlayerData.inst.userData.Decode(orgData);
                    }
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
                if (DatabaseTools.UpdateData(orgData, "uid", out id))
                {
                    _datas.Remove(id);
                }
            }
        }
    }
}
