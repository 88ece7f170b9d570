/*
 * Caches asset bundles on local storage. CacheBundle reports at once if the file already exists.
 * Otherwise it downloads from the CDN through a loader batch, writes the bytes, marks the name as
 * freshly cached and reports. Every outcome passes through Report, which logs and raises
 * onBundleLoaded. LoadBasicBundle only records names whose file is already on disk. The unzip
 * marks stay until ClearUnzipMarkCollection empties them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BundleManager
{
    const string EXTENSION = ".assetbundle";

    static BundleManager instance;

    public event Action<string, bool> onBundleLoaded;
    public event Action<string, LoaderBatch> onBundleBeginToDownload;

    HashSet<string> unzipMarks = new HashSet<string>();
    HashSet<string> loadedBundles = new HashSet<string>();

    public static BundleManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new BundleManager();
            }
            return instance;
        }
    }

    string CachePath(string name)
    {
        return NetApi.inst.BuildLocalPath("bundles/" + name + EXTENSION);
    }

    public void CacheBundle(string name)
    {
        if (File.Exists(CachePath(name)))
        {
            // A cached file reports success without downloading and without adding an unzip mark.
            Report(name, true);
            return;
        }
        LoaderBatch batch = LoaderManager.inst.PopBatch();
        batch.processEvent += delegate (LoaderInfo info)
        {
            // Null data counts as a failure; nothing is written and no mark is added.
            bool success = info.ResData != null;
            if (success)
            {
                // Creates the bundles folder on first download; an existing folder is left as is.
                Directory.CreateDirectory(Path.GetDirectoryName(CachePath(name)));
                File.WriteAllBytes(CachePath(name), info.ResData);
                unzipMarks.Add(name);
            }
            Report(name, success);
        };
        batch.AddConfig(name, NetApi.inst.CDNUrl + "/bundles/" + name + EXTENSION, null, false);
        if (onBundleBeginToDownload != null)
        {
            // Subscribers get the batch before it is queued, so they can attach to it before
            // loading starts.
            onBundleBeginToDownload(name, batch);
        }
        LoaderManager.inst.Add(batch, false, false);
    }

    public void LoadBasicBundle(string name)
    {
        if (File.Exists(CachePath(name)))
        {
            loadedBundles.Add(name);
        }
    }

    public void ClearUnzipMarkCollection()
    {
        unzipMarks.Clear();
    }

    void Report(string name, bool success)
    {
        Debug.Log(string.Format("[Bundle] {0} {1}", name, success ? "cached" : "failed"));
        if (onBundleLoaded != null)
        {
            onBundleLoaded(name, success);
        }
    }
}
