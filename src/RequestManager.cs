/*
 * Sends each action as a one-item POST batch through the loader manager. The callback is tied to
 * that batch. A reply is decoded and applied to the local database before the caller's callback
 * runs. After that, a successful reply is dispatched to the action's message port, and any pushes
 * in the reply are dispatched in the order they arrive.
 */
using System;
using System.Collections;
using DB;

public class RequestManager
{
    private static RequestManager _inst;

    public static RequestManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new RequestManager();
            }
            return _inst;
        }
    }

    /// <summary>
    /// Always sends without automatic retry.
    /// </summary>
    public void SendRequest(string action, Hashtable postData, Action<bool, object> callback = null, bool blockScreen = false)
    {
        Send(action, postData, callback, false);
    }

    public void SendLoader(string action, Hashtable postData, Action<bool, object> callback, bool blockScreen, bool autoRetry)
    {
        Send(action, postData, callback, autoRetry);
    }

    private void Send(string action, Hashtable postData, Action<bool, object> callback, bool autoRetry)
    {
        LoaderInfo info = LoaderManager.inst.PopInfo();
        info.Action = action;
        info.URL = NetApi.inst.ApiUrl;
        info.Type = LoaderInfo.Request_Type.POST;
        info.PostData = postData;
        info.AutoRetry = autoRetry;
        // With autoRetry on, up to 3 retries are allowed; otherwise there are none.
        info.RetryMaxTime = autoRetry ? 3 : 0;
        LoaderBatch batch = LoaderManager.inst.PopBatch();
        batch.Add(info);
        batch.processEvent += (LoaderInfo done) => OnReply(done, callback);
        LoaderManager.inst.Add(batch, false, false);
    }

    /// <summary>
    /// If the reply can't be decoded, a warning is logged, the callback gets (false, null) and
    /// nothing is applied. Otherwise the database is updated before the callback runs, so the
    /// callback sees fresh data even when the reply isn't ok.
    /// </summary>
    private void OnReply(LoaderInfo info, Action<bool, object> callback)
    {
        Hashtable reply = Utils.Json2Object(Encryptor.LoaderDecode(info), true) as Hashtable;
        if (reply == null)
        {
            D.warn("[Request] no reply for " + info.Action + ": " + info.ErrorMsg);
            if (callback != null)
            {
                callback(false, null);
            }
            return;
        }
        // Success requires "ok" to read "1" as text; a number 1 passes, but "true" fails.
        bool ok = reply["ok"] != null && reply["ok"].ToString() == "1";
        object payload = reply["payload"];
        Apply(reply);
        if (callback != null)
        {
            callback(ok, payload);
        }
        if (ok)
        {
            // Only successful replies go to the action's port, while pushes are dispatched for
            // every decoded reply.
            MessageHub.inst.GetPortByAction(info.Action).Dispatch(payload);
        }
        DispatchPushes(reply);
    }

    public void DispatchPushes(Hashtable reply)
    {
        ArrayList pushes = reply["pushes"] as ArrayList;
        if (pushes != null)
        {
            foreach (object item in pushes)
            {
                Hashtable push = item as Hashtable;
                if (push != null && push["action"] != null)
                {
                    MessageHub.inst.GetPortByAction(push["action"].ToString()).Dispatch(push["payload"]);
                }
            }
        }
    }

    /// <summary>
    /// A missing or zero "time" leaves the server clock alone, and updates and removals are then
    /// stamped with 0. Updates are applied before removals.
    /// </summary>
    public void Apply(Hashtable reply)
    {
        long time = 0;
        DatabaseTools.UpdateData(reply, "time", ref time);
        if (time > 0)
        {
            NetServerTime.inst.SetServerTime(time);
        }
        Hashtable data = reply["data"] as Hashtable;
        if (data != null)
        {
            DBManager.inst.UpdateDatas(data, time);
        }
        Hashtable remove = reply["remove"] as Hashtable;
        if (remove != null)
        {
            DBManager.inst.RemoveDatas(remove, time);
        }
    }
}
