/*
 * Singleton that sends the city:collectTroop request for one building, tagged with the player's
 * uid and city id. It passes no callback, so nothing here handles the reply.
 */
using System.Collections;

public class BarracksManager
{
    private static BarracksManager _instance;

    public static BarracksManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BarracksManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Collects the troops that finished training in the building.
    /// </summary>
    public void CollectBuilding(long buildingId)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["city_id"] = PlayerData.inst.cityId;
        postData["building_id"] = buildingId;
        MessageHub.inst.GetPortByAction("city:collectTroop").SendRequest(postData, null, true);
    }
}
