using UnityEngine;
using com.adjust.sdk;

public class AdjustProxy
{

    private static AdjustProxy _instance;
    private string appToken = null;
    private string firstLaunchEventToken = null;
    private string trackerToken = null;
    private bool eventBuffering = false;
    private bool startManually = true;
    private bool printAttribution = true;
    private bool sendInBackground = false;
    private bool launchDeferredDeeplink = true;
    private bool isInit;

    public static AdjustProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AdjustProxy();
            }
            return _instance;
        }
    }

    public void SetConfig(string appToken, string openEvent, string trackerToken)
    {
        if(!isInit)
        {
            isInit = true;
            this.appToken = appToken;
            this.firstLaunchEventToken = openEvent;
            this.trackerToken = trackerToken;

            NetApi.inst.AdjustTracker = trackerToken;
            Setup();
        }
    }

    private void Setup()
    {
        AdjustConfig config = new AdjustConfig(this.appToken, GetEnironment());
        config.setLogLevel(AdjustLogLevel.Suppress);
        if (!string.IsNullOrEmpty(trackerToken)) config.setDefaultTracker(trackerToken);
        if (GetEnironment() != AdjustEnvironment.Production) config.setLogLevel(AdjustLogLevel.Verbose);
        config.setSendInBackground(this.sendInBackground);
        config.setEventBufferingEnabled(this.eventBuffering);
        config.setLaunchDeferredDeeplink(this.launchDeferredDeeplink);

        config.setAttributionChangedDelegate(this.AttributionChangedCallback, "Adjust");

        var keys = SettingReader.Instance.Adjust.GetSecret();
        if (keys != null && keys.Count == 5)
        {
            config.setAppSecret(keys[0], keys[1], keys[2], keys[3], keys[4]);
        }

        Adjust.start(config);

        // fp adjust bridge
        string adid = Adjust.getAdid();
        if (!string.IsNullOrEmpty(adid))
            Ixnelix.IxnelixAdjust.Instance.trackEvent(adid);
    }

    private AdjustEnvironment GetEnironment()
    {
        AdjustEnvironment e = AdjustEnvironment.Sandbox;
#if RELEASE
        e = AdjustEnvironment.Production;
#endif
        if(CustomDefine.IsProductionSDK())
        {
            e = AdjustEnvironment.Production;
        }
        if (CustomDefine.IsSandboxSDK())
        {
            e = AdjustEnvironment.Sandbox;
        }
        if(SettingReader.Instance.IsReady)
        {
            e = SettingReader.Instance.GetEnvironment() == "production" ? AdjustEnvironment.Production : AdjustEnvironment.Sandbox;
        }
        return e;
    }

    public void SetToke(string token)
    {
        if (!string.IsNullOrEmpty(token))
        {
            Adjust.setDeviceToken(token);
        }
    }

    public void SendOpenEvent()
    {
        if (!SettingReader.Instance.AdjustEnable()) return;

        string fpid = AccountManager.Instance.IxnelixID;
        AdjustEvent adjustEvent = new AdjustEvent(firstLaunchEventToken);
        adjustEvent.addCallbackParameter("fpid", fpid);
        Adjust.addSessionCallbackParameter("fpid", fpid);
        Adjust.trackEvent(adjustEvent);
    }

    public void TraceEvent(string token)
    {
        if (!SettingReader.Instance.AdjustEnable()) return;

        AdjustEvent adjustEvent = new AdjustEvent(token);
        Adjust.trackEvent(adjustEvent);
    }

    private void AttributionChangedCallback(AdjustAttribution attributionData)
    {
        if (attributionData.clickLabel != null)
        {
            string label = attributionData.clickLabel;
            Debug.Log("adjust git label=" + label);
            AccountManager.Instance.AddGift("label", label);
        }

        // new adid
        string adid = Adjust.getAdid();

        if (!string.IsNullOrEmpty(adid))
            Ixnelix.IxnelixAdjust.Instance.trackEvent(adid);
    }

    private void EventSuccessCallback(AdjustEventSuccess eventSuccessData) { }
    private void EventFailureCallback(AdjustEventFailure eventFailureData) { }
}
