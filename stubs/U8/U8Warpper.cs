// Stand-in for the U8 channel SDK's wrapper: the current channel and payment. No channel store is
// reachable here, so a payment is answered unpaid: the method the caller names is called back on its
// object with a failed result, as the SDK reports a failed payment.
using UnityEngine;

public class U8Warpper
{
    static U8Warpper instance;

    public static U8Warpper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new U8Warpper();
            }
            return instance;
        }
    }

    public int GetCurrChannel()
    {
        return 0;
    }

    public void Pay(U8PayParams payParams, string goName, string method)
    {
        Debug.Log("[U8] pay " + payParams.productId + " \"" + payParams.productName + "\" " + payParams.price + " x" + payParams.buyNum
            + ", server " + payParams.serverId + " (" + payParams.serverName + "), role " + payParams.roleId + " \"" + payParams.roleName
            + "\" level " + payParams.roleLevel + ", vip " + payParams.vip + ", extension " + payParams.extension + ": not paid, no channel store here");
        GameObject go = GameObject.Find(goName);
        if (go == null)
        {
            Debug.LogWarning("[U8] no object for the payment result: " + goName);
            return;
        }
        go.SendMessage(method, "{\"status\":0,\"msg\":\"unpaid\"}");
    }
}
