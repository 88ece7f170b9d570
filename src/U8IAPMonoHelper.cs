/*
 * Forwards a purchase result string to U8IapAndroid.Instance's buy callback.
 */
using UnityEngine;

public class U8IAPMonoHelper : MonoBehaviour
{
    private void OnCallWechatBuyCallback(string result)
    {
        U8IapAndroid.Instance.OnCallU8BuyCallback(result);
    }
}
