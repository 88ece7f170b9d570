/*
 * Preloads a fixed set of asset bundles through BundleManager, feeding a stack of names to
 * CacheBundle a few at a time on each update tick and counting completions through the
 * onBundleLoaded callback until every name has loaded. Prepare builds the queue and subscribes the
 * handlers. The update handler dispatches requests and, once the queue is empty, retries failed
 * names through an auto-retry task and then a player prompt. A second handler on secondEvent eases
 * the splash bar, while load callbacks set it from per-bundle batch progress. Finish unsubscribes
 * everything and reports to Preloader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using I2.Loc;

public class LoadBundlesState:LoadBaseState
{
    /// <summary>
    /// Names are pushed onto a stack, so the last entry is requested first; a name listed twice is
    /// counted and queued once.
    /// </summary>
    public static List<string> preloadBundle = new List<string>{
        "static+basic_common",//公共包
        "static+scene_ui",//公共动态ui
        "static+basic_gui2",//字体
        "static+ui_pre",//常驻ui
        "static+ui_1",//场景ui
        "static+troops",//部队
        "static+sfx",//音效
        "static+vfx",//特效
        "static+missiles",//子弹
        "static+citybg",//城市背景图
        "static+citybase",//城墙，箭塔
        "static+citybuildings",//城市建筑
        "static+walls",//墙壁
        "static+common_mat"//材质
    };

    /// <summary>
    /// Names still waiting for CacheBundle, popped by UpdateDownloadHandler and refilled by
    /// RetryCache.
    /// </summary>
    Stack<string> bundleNames;
    int COMPLETE_COUNT = 0;
    /// <summary>
    /// Requests in flight. It is capped per frame by SplashDataConfig.CACHE_BUNDLE_COUT_FRAME and
    /// drops by one on every load callback of its bundles, success or failure.
    /// </summary>
    int current = 0;
    int total = 0;
    List<string> failBundleNames = new List<string>();
    /// <summary>
    /// Batches of bundles now downloading, keyed by the name given at download start, so their
    /// partial progress can be read.
    /// </summary>
    Dictionary<string, LoaderBatch> bundleBatch;
    /// <summary>
    /// Names this state owns; callbacks for any other bundle are ignored, and Finish clears it so
    /// late callbacks are ignored too.
    /// </summary>
    Dictionary<string, bool> currentBundles;
    /// <summary>
    /// Last known progress per bundle, from 0 to 1, summed and divided by total for the bar.
    /// </summary>
    Dictionary<string, float> bundleProgress;

    int taskId = -1;

    /// <summary>
    /// Set while the retry prompt is on screen, so CheckFailList does nothing until the player
    /// answers.
    /// </summary>
    bool pause = false;
    /// <summary>
    /// preunpack counts secondEvent ticks after the snapshot; once preunpacktime of them have
    /// passed, the text switches from the total alone to done over total.
    /// </summary>
    int preunpacktime = 2;
    int preunpack = 0;
    /// <summary>
    /// calframe counts update ticks before the completed count is snapshotted into initComplete and
    /// needUnpack.
    /// </summary>
    int calframecount = 4;
    int calframe = 0;
    int needUnpack = 0;
    int initComplete = 0;

    /// <summary>
    /// checkfinish gates all progress text until the snapshot exists; previewfinish picks the text
    /// format.
    /// </summary>
    bool checkfinish = false;
    bool previewfinish = false;

    public LoadBundlesState(int step) : base(step)
    {
        bundleProgress = new Dictionary<string, float>();
        bundleBatch = new Dictionary<string, LoaderBatch>();
        currentBundles = new Dictionary<string, bool>();
    }

    public override string Key
    {
        get
        {
            return "LoadBundlesState";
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
        HockeyAppCustomLogHeader.LoadingState = "LoadBundlesState";
        // Without bundle loading there is nothing to preload, so the state ends before building
        // the queue or subscribing; Finish copes with the null queue.
        if (!AssetManager.IsLoadAssetFromBundle)
        {
            Finish();
            return;
        }
        bundleNames = new Stack<string>();
        total = 0;
        foreach (string n in preloadBundle)
        {
            // The Contains check on the stack drops duplicates, so total is the number of distinct
            // names, 14 for the list above.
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
        AddCacheEventHalder();
    }


    void AddCacheEventHalder()
    {
        Oscillator.Instance.updateEvent += UpdateDownloadHandler;
        Oscillator.Instance.secondEvent += UpdateEventHandler;
        BundleManager.Instance.onBundleLoaded += OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload += OnBunlderStartDownload;
    }

    void RemoveCacheEventHalder()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.secondEvent -= UpdateEventHandler;
            Oscillator.Instance.updateEvent -= UpdateDownloadHandler;
        }
        BundleManager.Instance.onBundleLoaded -= OnBundleLoadFinished;
        BundleManager.Instance.onBundleBeginToDownload -= OnBunlderStartDownload;
    }

    protected override void OnDispose()
    {
        RemoveCacheEventHalder();
    }

    void OnBunlderStartDownload(string bunldName, LoaderBatch batch)
    {
        // Only downloads of this state's bundles are recorded, keyed by the exact name given here.
        if (!currentBundles.ContainsKey(bunldName))
        {
            return;
        }
        bundleBatch[bunldName] = batch;
    }

    void UpdateDownloadHandler(double time)
    {

        // After every queued name has been requested, a tick only checks for failures to retry;
        // calframe does not advance on such ticks.
        if (bundleNames == null || bundleNames.Count == 0)
        {
            CheckFailList();
            return;
        }
        // calframe climbs from 0 to 4 on ticks one to four, and the fifth tick takes the snapshot:
        // with total 14 and 2 already complete, initComplete is 2 and needUnpack is 36.
        if (calframe < calframecount)
        {
            calframe++;
        }
        else if (!checkfinish)
        {
            initComplete = COMPLETE_COUNT;
            needUnpack = (total - COMPLETE_COUNT) * 3;
            checkfinish = true;
        }

        // Requests until the in-flight count reaches the per-frame cap; each load callback lowers
        // current, so freed slots are refilled on a later tick.
        while (current < SplashDataConfig.CACHE_BUNDLE_COUT_FRAME && bundleNames.Count > 0)
        {
            ++current;
            string n = bundleNames.Pop();
            BundleManager.Instance.CacheBundle(n);
        }


    }

    void UpdateEventHandler(int t)
    {
        if (!checkfinish)
        {
            return;
        }
        // The first two ticks show only the total; from the third on, previewfinish selects the
        // done-over-total text.
        if (preunpack < preunpacktime)
        {
            preunpack++;
        }
        else
        {
            previewfinish = true;
        }

        // Moves the shared bar value 2% of the remaining gap toward this phase's target, e.g. 0.5
        // toward 0.6 becomes 0.502.
        var curTo = SplashDataConfig.GetValue(CurrentPhase);
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, curTo, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);
    }

    void OnBundleLoadFinished(string name, bool success)
    {
        // Any suffix after the first dot is cut off so the name matches those in currentBundles.
        int dot = name.IndexOf('.');
        if (!currentBundles.ContainsKey(dot > -1 ? name.Substring(0, dot) : name))
        {
            return;
        }
        --current;
        if (success)
        {
            ++COMPLETE_COUNT;
            // A finished bundle counts as a full 1 in the progress sum, and its batch is no longer
            // polled.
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
            failBundleNames.Add(name);
        }
    }

    /// <summary>
    /// Runs on every update tick once the queue is empty. With failures pending, the first call
    /// starts an AutoRetryTask that calls RetryCache, and later calls pass false to
    /// SetAutoRetryTask. When TaskManager reports the task finished, the handle is dropped, pause
    /// is set and the player is asked; OnRetry clears pause and requeues.
    /// </summary>
    void CheckFailList()
    {
        if (pause)
        {
            return;
        }
        if (failBundleNames.Count > 0)
        {
            if (taskId < 0)
            {
                AutoRetryTask autoRetryTask = new AutoRetryTask();
                autoRetryTask.ExecuteHandler = RetryCache;
                taskId = TaskManager.Instance.Execute(autoRetryTask);

            }
            else
            {
                TaskManager.Instance.SetAutoRetryTask(taskId,false);
            }

            bool isFinish = TaskManager.Instance.IsFinish(taskId);
            if (isFinish)
            {
                taskId = -1;
                pause = true;
                string title = I2.Loc.ScriptLocalization.Get( "data_error_title",true);
                string description = I2.Loc.ScriptLocalization.Get("data_error_loading2_description",true);
                NetWorkDetector.Instance.RetryTip(OnRetry, title, description);
            }
        }
    }

    private void OnRetry()
    {
        pause = false;
        RetryCache();
    }

    /// <summary>
    /// Requeues failures under their base name and skips names that come out empty; the list is
    /// cleared so nothing is requeued twice.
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
            if (!string.IsNullOrEmpty(n))
            {
                bundleNames.Push(n);
            }
        }
        failBundleNames.Clear();
    }

    void RefreshCurrentProgress()
    {
        // Maps bundle progress onto the range from the BunldeInfoVersion value to this phase's
        // value, capped at the latter: with 0.3, 0.6 and progress 0.25 the bar shows 0.375.
        float progress = GetBunldeProgress();
        float from = SplashDataConfig.GetValue(SplashDataConfig.Phase.BunldeInfoVersion);
        float curTo = SplashDataConfig.GetValue(CurrentPhase);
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
        if (!checkfinish)
        {
            return;
        }
        if (!previewfinish)
        {
            Preloader.SplashScreen(ScriptLocalization.Get("id_res_total_unpack", true) + needUnpack + "MB", value);
        }
        else
        {
            // Shows completions since the snapshot times 3 over needUnpack: with initComplete 2,
            // COMPLETE_COUNT 8 and needUnpack 36 the text ends in 18MB/36MB.
            Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase) + " " + (COMPLETE_COUNT - initComplete) * 3 + "MB/" + needUnpack + "MB", value);
        }
    }

    /// <summary>
    /// Copies each in-flight batch's Progress into bundleProgress, then averages over total, so
    /// unstarted bundles count 0: with total 14, three done and one at 0.5, the result is 3.5/14 =
    /// 0.25.
    /// </summary>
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
        // The retry handle is passed with true before it is reset to -1, whether or not a task was
        // started.
        TaskManager.Instance.SetAutoRetryTask(taskId, true);
        taskId = -1;
        Preloader.OnLoadBundlesFinish();
        currentBundles.Clear();
        RemoveCacheEventHalder();
        BundleManager.Instance.ClearUnzipMarkCollection();
        if (bundleNames != null) {
            bundleNames.Clear();
        }
    }
}
