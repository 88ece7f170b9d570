/*
 * A message endpoint named by an action. Handlers added to it receive every dispatched payload,
 * and requests or loader calls sent through it go to the request manager under the same action
 * name.
 */
using System;
using System.Collections;

public class HubPort
{
    private event Action<object> _handlers;

    private string _action;

    public HubPort(string action)
    {
        _action = action;
    }

    public void AddEvent(Action<object> handler)
    {
        // Adding the same handler twice makes it run twice per Dispatch, and each RemoveEvent
        // takes off one copy.
        _handlers += handler;
    }

    public void RemoveEvent(Action<object> handler)
    {
        _handlers -= handler;
    }

    public void Dispatch(object payload)
    {
        // Dispatch does nothing when no handler is attached.
        if (_handlers != null)
        {
            _handlers(payload);
        }
    }

    public void SendRequest(Hashtable postData = null, Action<bool, object> callback = null, bool blockScreen = false)
    {
        RequestManager.inst.SendRequest(_action, postData, callback, blockScreen);
    }

    public void SendLoader(Hashtable postData = null, Action<bool, object> callback = null, bool blockScreen = false, bool autoRetry = false)
    {
        RequestManager.inst.SendLoader(_action, postData, callback, blockScreen, autoRetry);
    }
}
