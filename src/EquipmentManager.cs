/*
 * A lazily created single manager for forged equipment. It checks whether the dragon knight forge
 * job has finished and asks the server to collect the result.
 */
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

    /// <summary>
    /// Forged gear waits for collection while the bag's forge job is done.
    /// </summary>
    public bool HasUnCollectedEquipment(BagType bagType)
    {
        // Only the DragonKnight bag has a forge job here, so any other bag type gives null and
        // therefore false.
        JobHandle job = bagType == BagType.DragonKnight ? JobManager.Instance.GetSingleJobByClass(JobEvent.JOB_DK_FORGE) : null;
        return job != null && job.IsFinished();
    }

    public void CollectEquipment(BagType bagType, Action<bool, object> callback)
    {
        Hashtable postData = new Hashtable();
        postData["uid"] = PlayerData.inst.uid;
        postData["bag_type"] = (int)bagType;
        // Sends the user id and the bag type as an integer to the Equipment:collectEquipment port
        // with the screen blocked, and passes the server's result to the callback.
        MessageHub.inst.GetPortByAction("Equipment:collectEquipment").SendRequest(postData, callback, true);
    }
}
