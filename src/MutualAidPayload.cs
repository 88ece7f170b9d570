/*
 * Lazily created single instance that sends the marketplace request and cancel calls through the
 * message hub ports for those actions. The callback receives a success flag and the reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MutualAidPayload
{
    private static MutualAidPayload _instance;

    public static MutualAidPayload Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MutualAidPayload();
            }
            return _instance;
        }
    }

    public bool IsRequesting(List<MarketPlaceData> datas)
    {
        // True when any entry is requesting; an empty list gives false.
        return datas.Exists(x => x.IsRequesting);
    }

    public void RequestMarketPlace(Hashtable postData, Action<bool, object> callback)
    {
        MessageHub.inst.GetPortByAction("Alliance:requestMarketPlace").SendRequest(postData, callback, true);
    }

    public void CancelMarketPlaceRequest(Hashtable postData, Action<bool, object> callback)
    {
        MessageHub.inst.GetPortByAction("Alliance:cancelMarketPlaceRequest").SendRequest(postData, callback, true);
    }
}
