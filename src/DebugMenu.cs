using System.Collections;
using UnityEngine;

/// <summary>
/// Debug commands that ask the server for test goods.
/// </summary>
public class DebugMenu : MonoBehaviour
{
    public void AddEquipment(string equipmentId)
    {
        Hashtable postData = new Hashtable();
        postData["equipment_id"] = equipmentId;
        RequestManager.inst.SendRequest("Debug:addEquipment", postData);
    }
}
