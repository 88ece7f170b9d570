// Stand-in for the Adjust attribution SDK (com.adjust.sdk): there is no Adjust backend here, so no device id
// is assigned; the started configuration and the tracked events are logged and held.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }

    public class AdjustConfig
    {
        public string appToken;
        public AdjustEnvironment environment;
        public AdjustLogLevel logLevel;
        public string defaultTracker;
        public bool sendInBackground;
        public bool eventBufferingEnabled;
        public bool launchDeferredDeeplink;
        public Action<AdjustAttribution> attributionChangedDelegate;
        public long[] appSecret;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            this.logLevel = logLevel;
        }

        public void setDefaultTracker(string defaultTracker)
        {
            this.defaultTracker = defaultTracker;
        }

        public void setSendInBackground(bool sendInBackground)
        {
            this.sendInBackground = sendInBackground;
        }

        public void setEventBufferingEnabled(bool eventBufferingEnabled)
        {
            this.eventBufferingEnabled = eventBufferingEnabled;
        }

        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink)
        {
            this.launchDeferredDeeplink = launchDeferredDeeplink;
        }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            this.attributionChangedDelegate = attributionChangedDelegate;
        }

        public void setAppSecret(long secretId, long info1, long info2, long info3, long info4)
        {
            appSecret = new[] { secretId, info1, info2, info3, info4 };
        }
    }

    public class AdjustEvent
    {
        public string eventToken;
        public Dictionary<string, string> callbackParameters = new Dictionary<string, string>();

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void addCallbackParameter(string key, string value)
        {
            callbackParameters[key] = value;
        }
    }

    public class AdjustAttribution
    {
        public string clickLabel;
    }

    public class AdjustEventSuccess
    {
    }

    public class AdjustEventFailure
    {
    }

    public static class Adjust
    {
        public static AdjustConfig started;
        public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();
        public static readonly Dictionary<string, string> sessionCallbackParameters = new Dictionary<string, string>();

        public static void start(AdjustConfig config)
        {
            started = config;
            UnityEngine.Debug.Log("[Adjust] start " + config.appToken + " " + config.environment);
        }

        public static string getAdid()
        {
            return null;
        }

        public static void setDeviceToken(string deviceToken)
        {
            UnityEngine.Debug.Log("[Adjust] device token " + deviceToken);
        }

        public static void addSessionCallbackParameter(string key, string value)
        {
            sessionCallbackParameters[key] = value;
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            trackedEvents.Add(adjustEvent);
            UnityEngine.Debug.Log("[Adjust] event " + adjustEvent.eventToken);
        }
    }
}
