/*
 * Keeps one verification record per player uid, filled from server payloads that arrive as an
 * ArrayList of Hashtables. UpdateDatas sends each element to Update, which decodes it into the
 * existing record or creates and stores a new one. RemoveDatas sends each element to Remove, which
 * drops the matching record. Each create, update or remove raises its own event and then
 * onDataChanged. A removal also raises the no-argument onDataRemoved after the record has left the
 * table.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DB
{
public class OfflineVerificationDB
{
    #region Fields
    /// <summary>
    /// Keyed by the uid read from each payload, so a uid has at most one record.
    /// </summary>
    private Dictionary<long, OfflineVerificationData> _datas = new Dictionary<long, OfflineVerificationData>();
    #endregion Fields

    #region DataChanged Event
    public event Action<OfflineVerificationData> onDataChanged = null;
    public event Action<OfflineVerificationData> onDataCreated = null;
    public event Action<OfflineVerificationData> onDataUpdated = null;
    public event Action<OfflineVerificationData> onDataReomve = null;
    /// <summary>
    /// Raised after the record is gone from the table, so Get for that uid already returns null
    /// inside its handlers.
    /// </summary>
    public event Action onDataRemoved = null;
   
    private void Publish_onDataChanged(OfflineVerificationData data)
    {
        if (this.onDataChanged != null)
        {
            this.onDataChanged(data);
        }
    }

    private void Publish_onDataCreated(OfflineVerificationData data)
    {
        if (this.onDataCreated != null)
        {
            this.onDataCreated(data);
        }
        // The specific event fires before onDataChanged, so a listener on both sees the created
        // event first.
        this.Publish_onDataChanged(data);
    }

    private void Publish_onDataUpdated(OfflineVerificationData data)
    {
        if (this.onDataUpdated != null)
        {
            this.onDataUpdated(data);
        }
        this.Publish_onDataChanged(data);
    }

    /// <summary>
    /// Raised while the record is still stored, so handlers can still look it up by uid.
    /// </summary>
    private void Publish_onDataRemove(OfflineVerificationData data)
    {
        if (this.onDataReomve != null)
        {
            this.onDataReomve(data);
        }
        this.Publish_onDataChanged(data);
    }

	private void Publish_onDataRemoved()
	{
		if (this.onDataRemoved != null)
		{
			this.onDataRemoved();
		}
	}
    #endregion DataChanged Event

    #region Method Public
    /// <summary>
    /// Returns null when no record exists for uid.
    /// </summary>
    public OfflineVerificationData Get(long uid)
    {
		OfflineVerificationData data = null;
        _datas.TryGetValue(uid, out data);
        return data;
    }


    /// <summary>
    /// Input that is not an ArrayList is ignored, and elements that are not Hashtables are skipped
    /// one by one in Update.
    /// </summary>
    public void UpdateDatas(object orgDatas, long updateTime)
    {
        ArrayList dataArray = orgDatas as ArrayList;
		if (dataArray == null)
        {
            return;
        }

        int count = dataArray.Count;
        for (int i = 0; i < count; ++i)
        {
            this.Update(dataArray[i], updateTime);
        }
    }

    public void RemoveDatas(object orgDatas, long updateTime)
    {
        ArrayList dataArray = orgDatas as ArrayList;
		if (dataArray == null)
        {
            return;
        }

        int count = dataArray.Count;
        for (int i = 0; i < count; ++i)
        {
            this.Remove(dataArray[i], updateTime);
        }
    }
    #endregion Method Public

    #region Method Private
    private void Update(object orgData, long updateTime)
    {
        Hashtable hashtable = orgData as Hashtable;
        if (hashtable == null)
        {
            return;
        }

        long uid = 0;
        // The key is read directly from the payload, before any Decode, so it matches the uid
        // field the record will hold.
        DatabaseTools.UpdateData(hashtable, OfflineVerificationData.Params.UID, ref uid);

        OfflineVerificationData data = null;
        // An existing record is decoded in place, so references already handed out see the new
        // values.
        if (_datas.TryGetValue(uid, out data))
        {
            data.Decode(hashtable);
            this.Publish_onDataUpdated(data);
        }
        else
        {
			data = new OfflineVerificationData();
            data.Decode(hashtable);
            // Add cannot hit a duplicate key here, because TryGetValue has just failed for this
            // uid.
            _datas.Add(uid, data);
            this.Publish_onDataCreated(data);
        }
    }

    private void Remove(object orgData, long updateTime)
    {
        Hashtable hashtable = orgData as Hashtable;
        if (hashtable == null)
        {
            return;
        }

        long uid = 0;
        DatabaseTools.UpdateData(hashtable, OfflineVerificationData.Params.UID, ref uid);
		OfflineVerificationData data = null;
		if (_datas.TryGetValue(uid, out data))
        {
            // An unknown uid raises no events. A known one notifies first, removes, and then
            // raises onDataRemoved.
            this.Publish_onDataRemove(data);
            _datas.Remove(uid);
			this.Publish_onDataRemoved();
        }
    }
    #endregion Method Private
}
}
