/*
 * Runs every request of a batch as its own coroutine on one persistent scene object, so a batch's
 * requests load in parallel. Each coroutine retries a failed or timed-out request when retries are
 * allowed, then reports to the batch exactly once. That single report per request lets the batch
 * count completions and finish. An empty batch is instead finished one frame later.
 */
using System.Collections;
using System.Diagnostics;
using System.Text;
using UnityEngine;

public class LoaderManager : MonoBehaviour
{
    private static LoaderManager _inst;

    public static LoaderManager inst
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("LoaderManager");
                // Kept across scene loads so that running coroutines are not cut off.
                DontDestroyOnLoad(go);
                _inst = go.AddComponent<LoaderManager>();
            }
            return _inst;
        }
    }

    public LoaderInfo PopInfo()
    {
        return new LoaderInfo();
    }

    public LoaderBatch PopBatch()
    {
        return new LoaderBatch();
    }

    public void Add(LoaderBatch batch, bool priority, bool sequential)
    {
        if (batch.Infos.Count == 0)
        {
            StartCoroutine(FinishEmpty(batch));
            return;
        }
        // Iterates over a copy, so infos added to the batch during the loop do not disturb the
        // enumeration.
        foreach (LoaderInfo info in batch.Infos.ToArray())
        {
            StartCoroutine(Load(batch, info));
        }
    }

    private IEnumerator FinishEmpty(LoaderBatch batch)
    {
        // Waiting one frame lets the caller subscribe to finishedEvent after Add returns.
        yield return null;
        batch.OnFinished();
    }

    private IEnumerator Load(LoaderBatch batch, LoaderInfo info)
    {
        int tries = 0;
        while (true)
        {
            // The result fields are cleared on each attempt, so a retry that succeeds does not
            // keep an old error.
            info.ResData = null;
            info.ErrorMsg = null;
            info.IsTimeOut = false;
            WWW www = info.Type == LoaderInfo.Request_Type.POST ? new WWW(info.URL, PostBody(info)) : new WWW(info.URL);
            Stopwatch watch = Stopwatch.StartNew();
            while (!www.isDone)
            {
                // A TimeOut of zero or less disables the limit. The check runs once per frame, so
                // the timeout fires at the first frame past the limit.
                if (info.TimeOut > 0 && watch.Elapsed.TotalSeconds > info.TimeOut)
                {
                    info.IsTimeOut = true;
                    break;
                }
                yield return null;
            }
            if (info.IsTimeOut)
            {
                info.ErrorMsg = "time out";
                www.Dispose();
            }
            else if (!string.IsNullOrEmpty(www.error))
            {
                info.ErrorMsg = www.error;
            }
            else
            {
                info.ResData = www.bytes;
                break;
            }
            // With AutoRetry on and RetryMaxTime 2, tries reaches 3 only after the third failure,
            // so there are three attempts in all.
            tries++;
            if (!info.AutoRetry || tries > info.RetryMaxTime)
            {
                break;
            }
        }
        // Reached both on success and on final failure; callers tell them apart by ResData or
        // ErrorMsg.
        batch.OnInfoDone(info);
    }

    /// <summary>
    /// Sends the request as JSON with action and params keys, and missing post data becomes an
    /// empty params object.
    /// </summary>
    private static byte[] PostBody(LoaderInfo info)
    {
        Hashtable body = new Hashtable();
        body["action"] = info.Action;
        body["params"] = info.PostData ?? new Hashtable();
        return Encoding.UTF8.GetBytes(Utils.Object2Json(body));
    }
}
