/*
 * Receives the native payment result by method name and forwards it to
 * WechatPayAndroid.Instance.OnCallWechatBuyCallback.
 */
using Funplus;
using UnityEngine;

public class WechatAndroidMonoHelper : MonoBehaviour {
    private void OnCallWechatBuyCallback(string result) {
        WechatPayAndroid.Instance.OnCallWechatBuyCallback(result);
    }
}
