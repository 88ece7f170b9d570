/*
 * Fetches incremental bundles whose names contain ota+ from VersionManager's new version list, one
 * at a time in priority order. InitOTAList builds the ordered stack through OTABundleUpdateHelper,
 * BeginUpdateOTABundle requests the first bundle, and each successful load of a bundle in flight
 * starts the next. The state finishes when the stack is empty and nothing is in flight. A failed
 * bundle shows a retry prompt that requests it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using I2.Loc;

public class OTABundleUpdateState : LoadBaseState
{
    int startTime;


    /// <summary>
    /// Remaining names, highest priority on top.
    /// </summary>
    Stack<string> otaversionStack = new Stack<string>();
    /// <summary>
    /// Short names, without .assetbundle, now being fetched.
    /// </summary>
    HashSet<string> cachingOtaBundle = new HashSet<string>();

    const int maxthread = 1;//增量更新使用最大线程数为1

    public OTABundleUpdateState(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "OTABundleUpdateState";
        }
    }


    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.OTAUpdate;
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        HockeyAppCustomLogHeader.LoadingState = "OTABundleUpdateState";
        // Subscribed before the early exits; each exit goes through Finish, which removes the
        // handler.
        BundleManager.Instance.onBundleLoaded += OnBundleLoadFinished;

        if (!AssetManager.IsLoadAssetFromBundle)
        {
            Finish();
            return;
        }
        InitOTAList();
        if (otaversionStack.Count == 0)
        {
            Finish();
            return;
        }
        BeginUpdateOTABundle();
    }

    void OnBundleLoadFinished(string name, bool success)
    {
        if (success)
        {
            string shortname = name;
            // Text from .assetbundle on is cut so the name matches cachingOtaBundle, e.g.
            // ota+troop_a.assetbundle becomes ota+troop_a.
            int versionIndex = name.IndexOf(".assetbundle");
            if (versionIndex != -1)
            {
                shortname = name.Substring(0, versionIndex);
            }
           

            if (cachingOtaBundle.Contains(shortname))
            {
                cachingOtaBundle.Remove(shortname);
                // Each completion starts exactly one request, so no more bundles are in flight
                // than BeginUpdateOTABundle started.
                if (otaversionStack.Count > 0)
                {
                    string bundleName = otaversionStack.Pop();
                    cachingOtaBundle.Add(bundleName);
                    BundleManager.Instance.CacheBundle(bundleName);
                }
                else if (cachingOtaBundle.Count == 0)
                {
                    Finish();
                }
            }
        }
        else if (cachingOtaBundle.Contains(name))
        {
            // The failed pack is fetched again when the player retries; the queue waits for it.
            NetWorkDetector.Instance.RetryTip(delegate { BundleManager.Instance.CacheBundle(name); }, ScriptLocalization.Get("data_error_title", true), ScriptLocalization.Get("data_error_loading2_description", true));
        }
    }

    void InitOTAList()
    {
        List<string> list = new List<string>();
        foreach (KeyValuePair<string, string> entry in VersionManager.Instance.Newversionlist)
        {
            if (entry.Key.Contains("ota+"))//ota+
            {
                // Every key containing ota+ must contain .assetbundle; otherwise IndexOf gives -1
                // and Substring throws ArgumentOutOfRangeException.
                string bundlename = entry.Key.Substring(0, entry.Key.IndexOf(".assetbundle"));
                list.Add(bundlename);
            }
        }
        OTABundleUpdateHelper.GetOrderedOtaversionStack(list, ref otaversionStack);
    }

    void BeginUpdateOTABundle()
    {
        for (int i = 0; i < maxthread; ++i)
        {
            if (otaversionStack.Count > 0)
            {
                string n = otaversionStack.Pop();
                cachingOtaBundle.Add(n);
                BundleManager.Instance.CacheBundle(n);
            }
            else
            {
                break;
            }
        }
    }

    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        base.Finish();
        RefreshProgress();
        BundleManager.Instance.onBundleLoaded -= OnBundleLoadFinished;
    }

    void UpdateEventHandler(double t)
    {
        if (startTime == 0)
        {
            startTime = -1;
        }
    }
}

internal class OTABundleUpdateHelper
{
    /// <summary>
    /// Checked in this order, so the first keyword found decides the rank: a name with both troop
    /// and monster ranks as Troop.
    /// </summary>
    static List<string> priorityKeys = new List<string>()
    {
        "dragon_knight",
        "troop",
        "monster",
        "kingdom"
    };

    /// <summary>
    /// Larger values load earlier; names without a keyword get Normal and load last.
    /// </summary>
    enum Priority
    {
        Normal = 0,
        Kingdom = 10,
        Troop = 15,
        Monster = 20,
        DragonKnight = 25
    };

    struct PriorityOtaBundle
    {
        public Priority priority;
        public string bundlename;
    }

    static Dictionary<string, Priority> priorityMap = new Dictionary<string, Priority>()
    {
        { "dragon_knight", Priority.DragonKnight},
        { "troop",         Priority.Troop},
        { "monster",       Priority.Monster},
        { "kingdom",       Priority.Kingdom}
    };

    public static void GetOrderedOtaversionStack(List<string> list, ref Stack<string> otaBundleStack)
    {
        List<PriorityOtaBundle> tempOtaOrderedList = new List<PriorityOtaBundle>();
        foreach (var bundle in list)
        {
            bool isPriority = false;
            foreach (var key in priorityKeys)
            {
                if (bundle.Contains(key) && priorityMap.ContainsKey(key))
                {
                    tempOtaOrderedList.Add(new PriorityOtaBundle { priority = priorityMap[key], bundlename = bundle });
                    isPriority = true;
                    break;
                }
            }
            if (!isPriority)
            {
                tempOtaOrderedList.Add(new PriorityOtaBundle { priority = Priority.Normal, bundlename = bundle });
            }
        }
        // Sorting ascending and pushing in that order puts the highest priority on top: kingdom
        // (10), dragon_knight (25) and a plain name (0) are popped as dragon_knight, kingdom,
        // plain. List.Sort is not stable, so equal priorities have no fixed order.
        tempOtaOrderedList.Sort((x, y) => x.priority.CompareTo(y.priority));

        foreach (var item in tempOtaOrderedList)
        {
            otaBundleStack.Push(item.bundlename);
        }
    }
}
