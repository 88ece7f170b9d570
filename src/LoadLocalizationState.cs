/*
 * Preloads one localization bundle per language in Language.Instance.Localization, named
 * static+localize_ plus the lowercased language, with the same queue, per-frame cap and completion
 * counting as the main bundle preload. Each update tick eases the splash bar, dispatches queued
 * names and, once the queue is empty, offers a retry for failures. Load callbacks track per-bundle
 * progress and finish the state when every distinct name has loaded. Finish unsubscribes and tells
 * Preloader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using I2.Loc;


public class LoadLocalizationState:LoadBaseState
{
    /// <summary>
    /// Static and appended to by each Prepare; the stack check keeps repeats from being counted
    /// twice.
    /// </summary>
    public static List<string> localizeBundle = new List<string>();

    Stack<string> bundleNames;
    int COMPLETE_COUNT = 0;
    int current = 0;
    /// <summary>
    /// A float so GetBunldeProgress divides without truncation; the load callback compares the int
    /// COMPLETE_COUNT against it.
    /// </summary>
    float total = 0;

    List<string> failBundleNames = new List<string>();
    Dictionary<string, LoaderBatch> bundleBatch;
    Dictionary<string, bool> currentBundles;
    Dictionary<string, float> bundleProgress;

    public LoadLocalizationState(int step) : base(step)
    {
        bundleProgress = new Dictionary<string, float>();
        bundleBatch = new Dictionary<string, LoaderBatch>();
        currentBundles = new Dictionary<string, bool>();
    }

    public override string Key
    {
        get
        {
            return "LoadLocalizationState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.LoadBundles;
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        // Without bundle loading the state ends before subscribing or building the queue.
        if (!AssetManager.IsLoadAssetFromBundle)
        {
            Finish();
            return;
        }
        // Handlers are attached before bundleNames exists; the update handler treats a null queue
        // as empty.
        AddCacheEventHalder();
        foreach (string n in Language.Instance.Localization)
        {
            localizeBundle.Add("static+localize_" + n.ToLower());   
        }

        bundleNames = new Stack<string>();
        total = 0;
        foreach (string n in localizeBundle)
        {
            // Repeats are skipped: if localizeBundle holds en, fr, en, fr from an earlier Prepare,
            // total is still 2.
            if (!bundleNames.Contains(n))
            {
                ++total;
                bundleNames.Push(n);
            }
            
            if (!currentBundles.ContainsKey(n))
            {
                currentBundles.Add(n, true);
            }
        }
    }

    void AddCacheEventHalder()
    {
        Oscillator.Instance.updateEvent += UpdateEventHandler;
        BundleManager.Instance.onBundleLoaded += OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload += OnBunlderStartDownload;
    }

    void RemoveCacheEventHalder()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
        BundleManager.Instance.onBundleLoaded -= OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload -= OnBunlderStartDownload;
    }

    void OnBunlderStartDownload(string bunldName, LoaderBatch batch)
    {
        if (!currentBundles.ContainsKey(bunldName))
        {   
            return;
        }
        bundleBatch[bunldName] = batch;
    }

    void UpdateEventHandler(double t)
    {
        // The bar is eased on every tick, even before the queue exists.
        var curTo_0_1 = SplashDataConfig.GetValue(CurrentPhase);
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, curTo_0_1, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);

        if (bundleNames == null || bundleNames.Count == 0)
        {
            CheckFailList();
            return;
        }
        // Dispatch is capped the same way as in LoadBundlesState. current is lowered on every load
        // callback of its bundles.
        while (current < SplashDataConfig.CACHE_BUNDLE_COUT_FRAME && bundleNames.Count > 0)
        {
            ++current;
            string n = bundleNames.Pop();
            BundleManager.Instance.CacheBundle(n);
        }
    }

    void OnBundleLoadFinished(string name, bool success)
    {
        int dot = name.IndexOf('.');
        // A suffix after the first dot is cut to match currentBundles; current drops on failures
        // too, freeing the slot.
        if (!currentBundles.ContainsKey(dot > -1 ? name.Substring(0, dot) : name))
        {
            return;
        }
        --current;
        if (success)
        {
            ++COMPLETE_COUNT;

            bundleProgress[name] = 1;
            if (bundleBatch.ContainsKey(name))
            {
                bundleBatch.Remove(name);
            }
            RefreshCurrentProgress();
            if (COMPLETE_COUNT == total)
            {
                Finish();
            }
        }
        else
        {
            // Failures wait until the queue is empty.
            failBundleNames.Add(name);
        }
    }

    /// <summary>
    /// Called on each update tick while the queue is empty; whenever failures remain it shows the
    /// retry tip, whose callback RetryCache requeues them. No auto-retry task or pause flag is used
    /// here.
    /// </summary>
    void CheckFailList()
    {
        if (failBundleNames.Count > 0)
        {
            string title = I2.Loc.ScriptLocalization.Get("data_error_title", true);
            string description = I2.Loc.ScriptLocalization.Get("data_error_loading2_description", true);
            NetWorkDetector.Instance.RetryTip(RetryCache, title, description);
        }
    }

    /// <summary>
    /// Requeues failed names under their base name; empty names are not filtered out.
    /// </summary>
    void RetryCache()
    {
        for (int i = 0; i < failBundleNames.Count; i++)
        {
            string n = failBundleNames[i];
            int indexof = n.IndexOf('.');
            if (indexof > -1)
            {
                n = n.Substring(0, indexof);
            }
            bundleNames.Push(n);
        }
        failBundleNames.Clear();
    }

    void RefreshCurrentProgress()
    {
        float progress = GetBunldeProgress();
        float from = SplashDataConfig.GetValue(SplashDataConfig.Phase.BunldeInfoVersion);
        float curTo = SplashDataConfig.GetValue(CurrentPhase);
        // From the BunldeInfoVersion value to the LoadBundles phase value, capped at the latter.
        float value = from + (curTo - from) * progress;
        float to = SplashDataConfig.GetValue(CurrentPhase);
        if (value > to)
        {
            value = to;
        }
        RefreshProgress(value);
    }

    protected override void RefreshProgress(float value)
    {
        string str = string.Empty;
        if (total > 0)
        {
            str = String.Format(" {0}/{1}", COMPLETE_COUNT, total);
        }
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase) + str, value);
    }

    private float GetBunldeProgress()
    {
        float progress = 0;
        foreach (var pair in bundleBatch)
        {
            LoaderBatch batch = pair.Value;
            bundleProgress[pair.Key] = batch.Progress;
        }

        foreach (var pair in bundleProgress)
        {
            progress += pair.Value;
        }
        // Done bundles count 1 and in-flight ones their batch Progress: with total 2, one done and
        // one at 0.4, the result is 0.7.
        progress /= total;
        return progress;
    }

    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        RefreshProgress();
        Preloader.OnLoadLocalizeBundlesFinish();
        // Clearing currentBundles makes later callbacks ignore this state; no retry task is held
        // here to release.
        currentBundles.Clear();
        RemoveCacheEventHalder();
        BundleManager.Instance.ClearUnzipMarkCollection();
        if (bundleNames != null) {
            bundleNames.Clear();
        }
    }
}
