using System;
using System.Collections;
using System.Text;
using UnityEngine;

/// <summary>
/// Posts a table as JSON to a payment server and hands the JSON reply to the callback; the object
/// is removed once the reply is handed on.
/// </summary>
public class HttpPostProcessor : MonoBehaviour
{
    public void DoPost(string url, Hashtable data, Hashtable userData, Action<bool, Hashtable, Hashtable> callback)
    {
        StartCoroutine(Post(url, data, userData, callback));
    }

    private IEnumerator Post(string url, Hashtable data, Hashtable userData, Action<bool, Hashtable, Hashtable> callback)
    {
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(Utils.Object2Json(data)));
        yield return www;
        Hashtable reply = string.IsNullOrEmpty(www.error) ? Utils.Json2Object(www.text, true) as Hashtable : null;
        if (reply == null)
        {
            D.warn("[HttpPost] {0} failed: {1}", url, www.error);
        }
        callback(reply != null, reply, userData);
        Destroy(gameObject);
    }
}
