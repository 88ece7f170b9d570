/*
 * Runs the startup sequence as a chain of states, each numbered by a rising step counter:
 * pre-login, version list download, bundles, localization, config files, OTA bundle wait, then
 * login. The public On...Finish methods move to the next state, and Enter disposes the previous
 * state before entering the new one. After login, the payload is applied to the database and the
 * game systems are initialised in order. The opening cinematic then runs, and its end switches the
 * engine to city mode. Restart runs the chain again from the first step.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using I2.Loc;
using UI;
using UnityEngine;

public class Preloader : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the finish methods are reached through it.
    /// </summary>
    public static Preloader inst;

    public Hashtable _localConfigVerHt = new Hashtable();
    public Hashtable _remoteConfigVerHt = new Hashtable();
    public bool IsRestart;

    IState current;
    int step;

    /// <summary>
    /// Log capture starts before the other components are added, so Unity log messages from their
    /// setup are also passed to the pipeline.
    /// </summary>
    void Awake()
    {
        inst = this;
        LogPipeline.Startup(LogPipeline.LogTarget.File);
        Application.logMessageReceived += LogPipeline.Log;
        gameObject.AddComponent<Oscillator>();
        gameObject.AddComponent<GameEngine>();
        gameObject.AddComponent<LinkerHub>();
        gameObject.AddComponent<OpeningCinematicManager>();
        gameObject.AddComponent<TutorialManager>();
        // Renaming removes the "(Clone)" suffix that Unity adds to instantiated objects.
        UIManager ui = Instantiate(Resources.Load<UIManager>("UIManager"));
        ui.name = "UIManager";
    }

    void Start()
    {
        Begin();
    }

    /// <summary>
    /// Removes the handler before the pipeline shuts down, so later Unity log messages don't reach
    /// it.
    /// </summary>
    void OnDestroy()
    {
        Application.logMessageReceived -= LogPipeline.Log;
        LogPipeline.Terminate();
    }

    /// <summary>
    /// IsRestart is set to true here and is never cleared in this class.
    /// </summary>
    public void Restart()
    {
        IsRestart = true;
        Begin();
    }

    /// <summary>
    /// Resets the counter, so the pre-login state always gets step 1.
    /// </summary>
    void Begin()
    {
        step = 0;
        Enter(new PreLoginState(++step));
    }

    void Enter(IState state)
    {
        if (current != null)
        {
            current.Dispose();
        }
        current = state;
        state.OnEnter();
    }

    public void SplashScreen(string tip, float progress)
    {
        UIManager.inst.splashScreen.SetProgress(tip, progress);
    }

    public void OnPreLoginFinish()
    {
        StartCoroutine(LoadVersionList());
    }

    /// <summary>
    /// Downloads version.json from the CDN. A network error or a reply that isn't a JSON table
    /// shows a retry prompt that calls OnPreLoginFinish again.
    /// </summary>
    IEnumerator LoadVersionList()
    {
        SplashScreen(SplashDataConfig.GetTipFromPhaseKey(SplashDataConfig.Phase.BunldeInfoVersion), SplashDataConfig.GetValue(SplashDataConfig.Phase.Prelogin));
        WWW www = new WWW(NetApi.inst.CDNUrl + "/version.json");
        yield return www;
        Hashtable version = string.IsNullOrEmpty(www.error) ? Utils.Json2Object(www.text, true) as Hashtable : null;
        if (version == null)
        {
            NetWorkDetector.Instance.RetryTip(OnPreLoginFinish, ScriptLocalization.Get("network_error_title"), ScriptLocalization.Get("network_error_description"));
            yield break;
        }
        // Remote config versions are stored as strings so they can be compared with the local
        // list.
        _remoteConfigVerHt = new Hashtable();
        foreach (DictionaryEntry e in (Hashtable)version["configs"])
        {
            _remoteConfigVerHt[e.Key] = e.Value.ToString();
        }
        NetApi.inst.ConfigFilesVersion = version["config_version"].ToString();
        NetApi.inst.Manifest = version["manifest"];
        string localList = NetApi.inst.BuildLocalPath("ConfigVersionList.json");
        // A missing or unparsable local list becomes an empty table.
        _localConfigVerHt = (File.Exists(localList) ? Utils.Json2Object(File.ReadAllText(localList), true) as Hashtable : null) ?? new Hashtable();
        VersionManager.Instance.Newversionlist.Clear();
        foreach (DictionaryEntry e in (Hashtable)version["bundles"])
        {
            string cached = NetApi.inst.BuildLocalPath("bundles/" + e.Key);
            // A cached bundle is deleted when its recorded version differs from the remote one;
            // for example, recorded "3" against remote "4". With an empty local table every cached
            // bundle is deleted, because Equals(null) is false.
            if (File.Exists(cached) && !e.Value.ToString().Equals(_localConfigVerHt[e.Key]))
            {
                File.Delete(cached);
            }
            VersionManager.Instance.Newversionlist[e.Key.ToString()] = e.Value.ToString();
            // The local table and the new version list both take the remote version, so the next
            // comparison uses it.
            _localConfigVerHt[e.Key] = e.Value.ToString();
        }
        SplashScreen(SplashDataConfig.GetTipFromPhaseKey(SplashDataConfig.Phase.BunldeInfoVersion), SplashDataConfig.GetValue(SplashDataConfig.Phase.BunldeInfoVersion));
        Enter(new LoadBundlesState(++step));
    }

    public void OnLoadBundlesFinish()
    {
        Enter(new LoadLocalizationState(++step));
    }

    /// <summary>
    /// Files that are missing or not valid JSON are skipped, and the remaining languages still
    /// load.
    /// </summary>
    public void OnLoadLocalizeBundlesFinish()
    {
        foreach (string language in Language.Instance.Localization)
        {
            // For example, language "EN" reads bundles/static+localize_en.assetbundle.
            string path = NetApi.inst.BuildLocalPath("bundles/static+localize_" + language.ToLower() + ".assetbundle");
            Hashtable terms = File.Exists(path) ? Utils.Json2Object(File.ReadAllText(path), true) as Hashtable : null;
            if (terms != null)
            {
                ScriptLocalization.SetTerms(ToTerms(terms));
            }
        }
        Enter(new LoadConfigFilesState(++step));
    }

    static Dictionary<string, string> ToTerms(Hashtable terms)
    {
        Dictionary<string, string> result = new Dictionary<string, string>();
        foreach (DictionaryEntry e in terms)
        {
            result[e.Key.ToString()] = e.Value.ToString();
        }
        return result;
    }

    public void OnLoadConfigFilesFinish()
    {
        // The OTA state is entered before the handler is subscribed, so the handler's state check
        // passes. The direct call then moves on at once when no OTA bundle is still missing.
        Enter(new OTABundleUpdateState(++step));
        BundleManager.Instance.onBundleLoaded += OnOtaBundleLoaded;
        OnOtaBundleLoaded(null, true);
    }

    /// <summary>
    /// The name and success arguments are ignored. When loading from bundles, it waits until every
    /// key containing "ota+" exists locally. After that it unsubscribes, so login is entered only
    /// once.
    /// </summary>
    void OnOtaBundleLoaded(string name, bool success)
    {
        if (!(current is OTABundleUpdateState))
        {
            return;
        }
        foreach (string key in VersionManager.Instance.Newversionlist.Keys)
        {
            if (AssetManager.IsLoadAssetFromBundle && key.Contains("ota+") && !File.Exists(NetApi.inst.BuildLocalPath("bundles/" + key)))
            {
                return;
            }
        }
        BundleManager.Instance.onBundleLoaded -= OnOtaBundleLoaded;
        Enter(new LoginState(++step));
    }

    /// <summary>
    /// The reply is applied to the database before the player data is decoded and before the config
    /// database is built. Each manager is disposed and then initialised, so a restart starts from a
    /// clean state. Pushes are dispatched only after all the managers have been set up.
    /// </summary>
    public void OnLoginFinish(Hashtable reply)
    {
        RequestManager.inst.Apply(reply);
        PlayerData.inst.Decode(reply["payload"]);
        ConfigManager.inst.BuildDB();
        OfflineVerificationPayload.Instance.Dispose();
        OfflineVerificationPayload.Instance.Initialize();
        StrongHoldLevelUpManager.Instance.Dispose();
        StrongHoldLevelUpManager.Instance.Initialize();
        AllianceManager.Instance.Initialize();
        // A missing payload becomes an empty table, so the lookups below give null instead of
        // throwing.
        Hashtable payload = reply["payload"] as Hashtable ?? new Hashtable();
        ActivityManager.Intance.Decode(payload);
        ItemBag.Instance.Decode(payload["items"]);
        SuperLoginPayload.Instance.Decode(payload["super_login"]);
        SuperDefendPayload.Instance.Dispose();
        SuperDefendPayload.Instance.Initialize();
        DoomPlanPayload.Instance.Dispose();
        DoomPlanPayload.Instance.Initialize();
        ServerRelocationManager.Instance.Dispose();
        ServerRelocationManager.Instance.Init();
        CityManager.inst.BuildCityFromDB();
        ActivitySevenDayPayload.Instance.Dispose();
        ActivitySevenDayPayload.Instance.Initialize();
        TimeLimitedGoalPayload.Instance.Initialize();
        // Asynchronous; the IAP packages are decoded whenever the reply arrives.
        MessageHub.inst.GetPortByAction("Player:getIapPackage").SendRequest(null, (ret, data) => IAPStorePackagePayload.Instance.Decode(data));
        BeginnerAssistant.Instance.Dispose();
        BeginnerAssistant.Instance.Initialize();
        TutorialManagerEx.Instance.Dispose();
        TutorialManagerEx.Instance.Initialize();
        TinyAssistantProxy.Instance.Dipose();
        TinyAssistantProxy.Instance.Initialize();
        RequestManager.inst.DispatchPushes(reply);
        string[] adjust = CustomDefine.GetAdjustInfo();
        // The Adjust settings are used only when at least three values are present.
        if (adjust.Length >= 3)
        {
            AdjustProxy.Instance.SetConfig(adjust[0], adjust[1], adjust[2]);
        }
        LanguageSDK.Instance.SetBiLanguage(true);
        // The hook is set before Startup, so the cinematic's end switches to city mode.
        OpeningCinematicManager.Instance.onOpeningCinematicTerminate = EnterCity;
        OpeningCinematicManager.Instance.Startup();
    }

    void EnterCity()
    {
        GameEngine.Instance.CurrentGameMode = GameEngine.GameMode.CityMode;
    }
}
