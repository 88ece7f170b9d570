/*
 * Downloads each config file whose local version differs from the remote version table or whose
 * local copy is missing, then checks, stores and records it. Prepare builds one loader batch from
 * the version tables and hooks the update tick, which eases the splash bar and finishes once every
 * file has passed its check. Each result comes through OnOneFileDone, where it is validated and
 * written or put on the fail list. When a batch ends, failures are fetched again from the next CDN
 * by an auto-retry task, then on the player's retry. Finish writes the version list and manifest
 * and tells Preloader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadConfigFilesState : LoadBaseState
{
    /// <summary>
    /// Files that passed ParseConfig and were written; finishing waits for it to equal total.
    /// </summary>
    private int COMPLETE_COUNT = 0;
    private int current = 0;
    /// <summary>
    /// Files requested in LoadConfig; retries fetch the same files again, so it is not raised by
    /// them.
    /// </summary>
    private int total = 0;
    private const string ZIP_MARK = ".zip";
    private int startTime;

    private List<string> failNames = new List<string>();
    private int taskId = -1;
    private bool pause = false;
    private Dictionary<string, byte[]> configs = new Dictionary<string, byte[]>();
    /// <summary>
    /// Names still expected from the loader; a result is handled only while its name is here, and
    /// the name is removed on arrival so a repeated result is ignored.
    /// </summary>
    private System.Collections.Generic.List<string> configNames = new System.Collections.Generic.List<string>();

    public LoadConfigFilesState(int step) : base(step)
    {
    }

    public int completecount
    {
        get { return COMPLETE_COUNT; }
        set { COMPLETE_COUNT = value; }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.LoadConfigFiles;
        }
    }

    public override string Key
    {
        get
        {
            return "LoadConfigFilesState";
        }
    }

    /// <summary>
    /// A file is skipped only when the local table holds the same version as the remote one and the
    /// file exists on disk. The batch is handed to LoaderManager even when empty, in which case
    /// total stays 0 and the first tick finishes.
    /// </summary>
    void LoadConfig()
    {
        string key = null;
        var enumerator = Preloader._remoteConfigVerHt.GetEnumerator();
        configNames.Clear();
        while (enumerator.MoveNext())
        {
            key = enumerator.Key.ToString();
            if (Preloader._localConfigVerHt.ContainsKey(key) && Preloader._localConfigVerHt[key].Equals(Preloader._remoteConfigVerHt[key]) && Utils.CheckFile(NetApi.inst.BuildLocalPath(key)))
            { // verison is right  and local file is existed
            }
            else
            {
                ++total;
                batch.AddConfig(key, NetApi.inst.BuildConfigUrl(key), null, false);
                configNames.Add(key);
            }
        }
        LoaderManager.inst.Add(batch, false, false);
    }

    void RefreshCurrentProgress()
    {
        // This value rises as files complete, from 0 at zero done to 1 at all done. The cap below
        // only limits the upper end.
        float progress = COMPLETE_COUNT / (float)total;
        // total is above 0 here, since this is reached only from OnOneFileDone for a requested
        // name. With 3 of 12 done, a LoadPreUI value of 0.2 and a target of 0.4, the bar shows 0.2
        // + 0.2 × 0.25 = 0.25.
        float from = SplashDataConfig.GetValue(SplashDataConfig.Phase.LoadPreUI);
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
        string str = string.Empty;
        // The count, e.g. " 3/12", is appended only when something was requested.
        if (total > 0)
        {
            str = String.Format(" {0}/{1}", COMPLETE_COUNT, total);
        }
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase) + str, value);
    }

    protected override void Prepare()
    {
        base.Prepare();
        HockeyAppCustomLogHeader.LoadingState = "LoadConfigFilesState";
        LoadConfig();
        Oscillator.Instance.updateEvent += UpdateEventHandler;
    }

    void UpdateEventHandler(double t)
    {
        StartProgressTween();
        if (configNames == null)
        {
            return;
        }
        if (COMPLETE_COUNT == total)
        {
            // WriteFileSuccess from the base must also hold, unless nothing was requested.
            if (WriteFileSuccess || total == 0)
            {
                Finish();
            }
        }
    }

    void StartProgressTween()
    {
        var curTo_0_1 = SplashDataConfig.GetValue(CurrentPhase);
        GameEngine.Instance.iTweenValue = Mathf.Lerp(GameEngine.Instance.iTweenValue, curTo_0_1, 0.02f);
        RefreshProgress(GameEngine.Instance.iTweenValue);
    }

    class InfoData
    {
        public string fileName;
        public string url;
        public byte[] data;
    }

    /// <summary>
    /// On data, the remote version is copied into the local table and the content goes to
    /// ParseConfig; null data is reported as Empty and queued for retry. Each handled result
    /// refreshes the bar.
    /// </summary>
    override protected void OnOneFileDone(LoaderInfo info)
    {
        base.OnOneFileDone(info);
        if (configNames.IndexOf(info.Action) == -1)
        {
            return;
        }
        string url = null;
        configNames.Remove(info.Action);
        if (info.ResData != null)
        {
            Preloader._localConfigVerHt[info.Action] = Preloader._remoteConfigVerHt[info.Action];
            InfoData data = new InfoData();
            data.fileName = info.Action;
            data.url = info.URL;
            data.data = info.ResData;
            ParseConfig(data);
        }
        else
        {
            failNames.Add(info.Action);
            SendRumData(info.Action, info.URL, "Empty");
        }

        RefreshCurrentProgress();
    }

    private void SendRumData(string fileName, string url, string detail)
    {
        // Packs URL, file name and reason into one string for NetWorkDetector's RUM record under
        // cdn_config_error.
        NetWorkDetector.Instance.SaveRUMData("cdn_config_error", url+"/fileName="+fileName+"/detail="+detail, "404", 0, 0, 0, string.Empty, 0, 0);
    }

    /// <summary>
    /// A name containing .zip is unzipped only for the check, and the bytes written are the ones
    /// received. After trailing whitespace is trimmed the text must end in a closing brace, or the
    /// file fails and IsFail is set.
    /// </summary>
    void ParseConfig(object infoData)
    {
        //parse data
        InfoData data = infoData as InfoData;
        string str = System.Text.Encoding.UTF8.GetString(data.fileName.Contains(ZIP_MARK) ? Unzip(data.data) : data.data);
        str = str.TrimEnd();
        if (!str.EndsWith("}"))
        {
            IsFail = true;
            failNames.Add(data.fileName);
            SendRumData(data.fileName, data.url, "Invalid data");
        }
        else
        {
            WriteFile(NetApi.inst.BuildLocalPath(data.fileName), data.data);
            COMPLETE_COUNT++;
        }

    }

    void WriteConfigVerList()
    {
        // Runs after all downloads, so the saved table holds the remote version of every file
        // fetched here.
        byte[] data = System.Text.Encoding.UTF8.GetBytes(Utils.Object2Json(Preloader._localConfigVerHt));
        WriteFile(NetApi.inst.BuildLocalPath("ConfigVersionList.json"), data);
        WriteFile(NetApi.inst.BuildLocalPath("local_config_version"), System.Text.Encoding.UTF8.GetBytes(NetApi.inst.ConfigFilesVersion));
    }

    protected override void Retry()
    {
        pause = false;
        RetryLoad();
    }

    protected override void Finish()
    {
        if (IsDestroy)
        {
            return;
        }
        TaskManager.Instance.SetAutoRetryTask(taskId, true);
        taskId = -1;
        base.Finish();
        RefreshProgress();
        WriteConfigVerList();
        WriteManifest();
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
        Preloader.OnLoadConfigFilesFinish();
    }

    protected override void OnDispose()
    {
        if (Oscillator.IsAvailable)
        {
            Oscillator.Instance.updateEvent -= UpdateEventHandler;
        }
    }

    void WriteManifest()
    {
        // On a restart the manifest file is left unwritten.
        if (!Preloader.IsRestart)
        {
            byte[] data = System.Text.Encoding.UTF8.GetBytes(Utils.Object2Json(NetApi.inst.Manifest));
            WriteFile(NetApi.inst.BuildLocalPath("manifest"), data);
        }

    }

    /// <summary>
    /// Runs when a batch ends. If failures remain, the first call starts an AutoRetryTask calling
    /// RetryLoad and later calls pass false to SetAutoRetryTask; once TaskManager reports it
    /// finished, pause blocks new tasks and ShowRetry asks the player, whose answer returns through
    /// Retry.
    /// </summary>
    void CheckFailList()
    {
        if (pause)
        {
            return;
        }

        if (failNames.Count > 0)
        {
            if (taskId < 0)
            {
                AutoRetryTask autoRetryTask = new AutoRetryTask();
                autoRetryTask.ExecuteHandler = RetryLoad;
                taskId = TaskManager.Instance.Execute(autoRetryTask);
            }
            else
            {
                TaskManager.Instance.SetAutoRetryTask(taskId, false);
            }

            bool isFinish = TaskManager.Instance.IsFinish(taskId);
            if (isFinish)
            {
                taskId = -1;
                pause = true;
                ShowRetry();
            }
        }
    }

    override protected void OnAllFileFinish(LoaderBatch info)
    {
        CheckFailList();
    }

    /// <summary>
    /// Swaps in a fresh batch between removing and re-adding the base handlers, moves to the next
    /// CDN before URLs are built, and puts failed names back into configNames so their results are
    /// accepted.
    /// </summary>
    void RetryLoad()
    {
        RemoveEventHandler();
        batch = LoaderManager.inst.PopBatch();
        IsFail = false;
        NetApi.inst.NextCDN();
        for (int i = 0; i < failNames.Count; ++i)
        {
            batch.AddConfig(failNames[i], NetApi.inst.BuildConfigUrl(failNames[i]), null, false);
            configNames.Add(failNames[i]);
        }
        failNames.Clear();
        AddEventHandler();
        LoaderManager.inst.Add(batch, false, false);
    }
}
