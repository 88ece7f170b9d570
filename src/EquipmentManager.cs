using System;
using System.Collections;

public class EquipmentManager
{
    private static EquipmentManager _instance;

    public static EquipmentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EquipmentManager();
            }
            return _instance;
        }
    }

    public void CollectEquipment(BagType bagType, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["bag_type"] = (int)bagType;
        MessageHub.inst.GetPortByAction("Equipment:collectEquipment").SendRequest(postData, callback, true);
    }
}
