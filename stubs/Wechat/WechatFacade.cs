// Stand-in for the game's Android WeChat Pay plugin (the Java class <bundle id>.WechatFacade, reached
// through AndroidJavaClass): WeChat counts as installed, and no payment is made here: a payment is
// answered unpaid, calling the named method back on the named object with {"status":0}.
using UnityEngine;

public static class WechatFacade
{
    public static bool IsPaymentSupported()
    {
        return true;
    }

    public static void Init(AndroidJavaObject activity, string appId)
    {
        Debug.Log("[WechatFacade] init " + appId);
    }

    public static void Pay(string detailSigned, string userData, string gameObjectName, string method)
    {
        Debug.Log("[WechatFacade] pay " + userData + ": not paid, no WeChat Pay here");
        GameObject go = GameObject.Find(gameObjectName);
        if (go != null)
        {
            go.SendMessage(method, "{\"status\":0}");
        }
    }
}
