/*
 * Groups several LoaderInfo requests and counts how many have completed. Requests are added before
 * the batch goes to LoaderManager, which calls OnInfoDone once per request. Each call raises
 * processEvent, and the call that brings the done count up to the request count also raises
 * finishedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class LoaderBatch
{
    public event Action<LoaderInfo> processEvent;
    public event Action<LoaderBatch> finishedEvent;

    private List<LoaderInfo> _infos = new List<LoaderInfo>();
    private int _doneCount;

    public List<LoaderInfo> Infos
    {
        get
        {
            return _infos;
        }
    }

    public float Progress
    {
        get
        {
            // An empty batch reports full progress; with 3 of 4 requests done it reports 0.75.
            return _infos.Count == 0 ? 1f : _doneCount / (float)_infos.Count;
        }
    }

    public void Add(LoaderInfo info)
    {
        _infos.Add(info);
    }

    public void AddConfig(string action, string url, Hashtable postData, bool autoRetry)
    {
        LoaderInfo info = LoaderManager.inst.PopInfo();
        info.Action = action;
        info.URL = url;
        info.PostData = postData;
        // No post data means GET; any table, even an empty one, means POST.
        info.Type = postData == null ? LoaderInfo.Request_Type.GET : LoaderInfo.Request_Type.POST;
        info.AutoRetry = autoRetry;
        Add(info);
    }

    public void OnInfoDone(LoaderInfo info)
    {
        _doneCount++;
        if (processEvent != null)
        {
            processEvent(info);
        }
        if (_doneCount >= _infos.Count)
        {
            OnFinished();
        }
    }

    public void OnFinished()
    {
        if (finishedEvent != null)
        {
            finishedEvent(this);
        }
    }
}
