/*
 * Runs one step of a loading sequence. On entry the state can take a loader batch, listen for its
 * per-file and finished events, time itself and show splash-screen progress. Each finished file
 * overwrites the fail and timeout flags. When the batch ends, a retry dialog appears if the latest
 * result failed and retrying is allowed. Server replies are decoded and routed by their "ok" code
 * either to acceptance or to maintenance, ban, error or restart handling. Finish and the teardown
 * methods detach from the batch, and Finish also reports timing, while WriteFile stores downloads
 * and LZMA-decodes ".zip" payloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using UnityEngine;
using I2.Loc;
using SevenZip.Compression.LZMA;
using UI;

/// <summary>
/// Subclasses shape a step by overriding Prepare, NeedLoad, CurrentPhase, OnOneFileDone,
/// CheckIsSuccess, Retry, Finish and OnDispose; the base Retry and OnDispose do nothing.
/// </summary>
public class LoadBaseState : IState
{
    /// <summary>
    /// Stays null until OnEnter takes a batch while NeedLoad is true, and Finish sets it back to
    /// null so a later OnEnter takes a fresh one.
    /// </summary>
    protected LoaderBatch batch;

    private string key = String.Empty;
    /// <summary>
    /// Starts true, so ShowRetry offers a retry after a failure unless a subclass turns it off.
    /// </summary>
    private bool _canRetry = true;

    private const string ZIP_MARK = ".zip";

    public const int EXCEPTION_0_MAX_COUNT = 10;
    public const int EXCEPTION_0_DEFAULT = 0;
    public const int EXCEPTION_0_WITHOUT_POPUP = 1;

    public LoadBaseState(int step)
    {
        CurrentLoadStep = step;
    }

    public virtual string Key
    {
        get
        {
            return key;
        }
    }

    public Hashtable Data { get; set; }

    private bool needLoad = true;
    private bool isDestroy = false;

    private Stopwatch watch = new Stopwatch();
    private long elapseTime;

    protected Preloader Preloader
    {
        get
        {
            return global::Preloader.inst;
        }
    }

    /// <summary>
    /// Passed into every LoaderInfo built by GetLoaderInfo as its RetryMaxTime.
    /// </summary>
    private static int RetryTime
    {
        get
        {
            return 30;
        }
    }

    public int CurrentLoadStep { get; set; }

    /// <summary>
    /// Takes a pooled LoaderInfo and sets it up as an auto-retrying POST with a timeout of 5 and
    /// RetryTime as the retry limit; it is returned without being added to any batch.
    /// </summary>
    protected LoaderInfo GetLoaderInfo(string action, string apiUrl)
    {
        LoaderInfo li = LoaderManager.inst.PopInfo();
        li.Action = action;
        li.AutoRetry = true;
        li.RetryMaxTime = RetryTime;
        li.URL = apiUrl;
        li.Type = LoaderInfo.Request_Type.POST;
        li.TimeOut = 5;
        return li;
    }

    public void OnEnter()
    {
        // The null check stops a second OnEnter before Finish from taking another batch and
        // subscribing the handlers twice.
        if (NeedLoad && batch == null)
        {
            batch = LoaderManager.inst.PopBatch();
            AddEventHandler();
        }

        // Reset before Start, so ElapseTime covers only this entry and not earlier ones.
        watch.Reset();
        watch.Start();

        Prepare();
    }

    protected virtual void Prepare()
    {
        RefreshProgress(GameEngine.Instance.iTweenValue);
    }

    protected virtual bool NeedLoad
    {
        get
        {
            return needLoad;
        }
        set
        {
            needLoad = value;
        }
    }

    protected void AddEventHandler()
    {
        if (batch != null)
        {
            batch.processEvent += OnOneFileDone;
            batch.finishedEvent += OnAllFileFinish;
        }
    }

    protected void ResetBatch()
    {
        // Unsubscribing first means the replaced batch can no longer call back into this state.
        RemoveEventHandler();
        batch = LoaderManager.inst.PopBatch();
        AddEventHandler();
    }

    protected virtual void OnOneFileDone(LoaderInfo info)
    {
        if (!string.IsNullOrEmpty(info.ErrorMsg))
        {
            D.warn("[Loading Error]:" + info.ErrorMsg + " Action =" + info.Action);
        }
        // Overwritten on each file, so when the batch finishes the flag describes only the last
        // file reported, not the batch as a whole.
        IsFail = !CheckIsSuccess(info.ResData);
        // Counts as a timeout only when the result also failed; a timed-out request whose data
        // still passes the check is not flagged.
        IsRequestTimeout = IsFail && info.IsTimeOut;

    }

    /// <summary>
    /// The base check treats any non-null payload as success, including an empty array.
    /// </summary>
    protected virtual bool CheckIsSuccess(byte[] ResData)
    {
        if (ResData == null)
        {
            return false;
        }
        return true;
    }

    protected bool CheckResult(LoaderInfo info)
    {
        string s = Encryptor.LoaderDecode(info);

        // If the decoded text does not parse to a Hashtable, ht is null and CheckResult returns
        // false.
        Hashtable ht = Utils.Json2Object(s, true) as Hashtable;

        return CheckResult(ht, info);
    }

    private bool CheckResult(Hashtable ht, LoaderInfo info)
    {
        // The code is compared through ToString, so a number or a string with the same digits
        // matches. Codes 0 and 1 accept the reply; 2, 3, 4, 5 and 7 show a dialog and return
        // false; 6 marks a deep restart and returns false; a missing or unknown code returns false
        // with no dialog.
        if (ht != null && ht.ContainsKey("ok"))
        {
            LoginErrDialog.LoginErrLog(string.Format("Code {0}", ht["ok"].ToString()));
            switch (ht["ok"].ToString())
            {
                case "0":
                    return HandleException0(ht);
                case "1":
                    return HandleException1(ht);
                case "2":
                    return HandleException2(ht);
                case "3":
                    return HandleException3(info.Action, ht);
                case "4":
                    return HandleException4(info.Action, ht);
                case "5":
                    return HandleBanAccount(ht);
                case "6":
                    GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
                    break;
                case "7":
                    return HandleException7(ht);
            }
        }
        return false;
    }

    private bool HandleException7(Hashtable ht)
    {
        // Used as the reported message when the reply has no "msg".
        String msg = "check session fail";
        if (ht.ContainsKey("msg"))
        {
            msg = ht["msg"].ToString();
        }

        string tilte = ScriptLocalization.Get("data_error_title");
        string body = ScriptLocalization.Get("data_error_sync_description");

        // The error is reported to RUM only while the detector is not ready to restart.
        if (!NetWorkDetector.Instance.IsReadyRestart())
        {
            NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.CheckSessionError, "call init", msg);
        }

        string button1 = ScriptLocalization.Get("network_error_reestablish_connection_button");
        string button2 = ScriptLocalization.Get("network_error_exit_game");

        // All three callbacks log out, so each button choice and a dismissal end the same way.
        UIManager.inst.ShowNetErrorBox(tilte, body, button1, button2, NetErrorBlocker.ButtonState.OK_CENTER, OnLogOutHandler, OnLogOutHandler, OnLogOutHandler);
        return false;
    }

    private void OnLogOutHandler()
    {
        AccountManager.Instance.LogoutNow();
    }

    private bool HandleException0(Hashtable ht)
    {
        return true;
    }

    private bool HandleException1(Hashtable ht)
    {
        return true;
    }

    private bool HandleException2(Hashtable ht)
    {
        // maintenance
        Dictionary<string, string> maintenance_time = new Dictionary<string, string>();
        // "msg" is read as the maintenance end time in Unix seconds; if it fails to parse, the
        // value stays 0 and title, body and button2 stay null.
        long maintenance_endtimestamp = 0;
        if (ht.ContainsKey("msg"))
        {
            var msg = ht["msg"].ToString();
            Int64.TryParse(msg, out maintenance_endtimestamp);
        }

        int remaining_seconds = 0;
        string title = null;
        string body = null;
        string button2 = null;

        if (maintenance_endtimestamp > 0)
        {
            // Seconds left until the end time on the client clock, which goes negative once that
            // time has passed.
            remaining_seconds = (int)(maintenance_endtimestamp - Utils.ClientSideUnixUTCSeconds);
            if (remaining_seconds > 0)
            {
                // Rounded up to whole minutes: 125 seconds gives 2 with remainder 5, so 3 minutes.
                int maintenance_time_minites = remaining_seconds / 60;
                if (remaining_seconds % 60 > 0)
                    ++maintenance_time_minites;
                maintenance_time.Add("0", maintenance_time_minites.ToString());
            }
            title = ScriptLocalization.Get("server_maintenance_time_title");
            body = ScriptLocalization.GetWithPara("server_maintenance_time_description", maintenance_time, true);

            // Once the end time is reached, the elapsed time is rounded up the same way: -61
            // becomes 61, then 2 minutes. The "not open yet" text then replaces the body, which
            // was built from an empty parameter set, and a login button label is added.
            if (remaining_seconds <= 0)
            {
                remaining_seconds = Mathf.Abs(remaining_seconds);
                int time_minites_after_maintenance = remaining_seconds / 60;
                if (remaining_seconds % 60 > 0)
                    ++time_minites_after_maintenance;

                maintenance_time.Clear();
                maintenance_time.Add("0", time_minites_after_maintenance.ToString());
                body = ScriptLocalization.GetWithPara("toast_server_not_open_yet", maintenance_time, true);

                button2 = ScriptLocalization.Get("event_server_ready_login");
            }
        }
        // The announcement stored here is later read by HandleBanAccount to decide whether to hide
        // the popup's blocker.
        if (ht.ContainsKey("payload") && ht["payload"] != null)
        {
            Hashtable ht_payload = ht["payload"] as Hashtable;
            if (ht_payload.ContainsKey("loadingAnnounce") && ht_payload["loadingAnnounce"] != null)
            {
                string announcementJsonStr = ht_payload["loadingAnnounce"].ToString();
                GameLoadingAnnouncementPayload.Instance.AnnouncementContent = announcementJsonStr;
            }
            else
            {
                GameLoadingAnnouncementPayload.Instance.AnnouncementContent = null;
            }
        }

        if (!NetWorkDetector.Instance.IsReadyRestart())
        {
            NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.Loading, "Maintenance", string.Empty);
        }

        // button2 stays null while maintenance is still running, so only the passed-end-time case
        // supplies a second button label.
        NetWorkDetector.Instance.RestartOrQuitGame(body, title, button2);
        Utils.HideNetErrorWindowBlocker();
        return false;
    }

    /// <summary>
    /// Shows the data-sync error and asks to restart or quit; the RUM report carries the request
    /// action and the server message.
    /// </summary>
    private bool HandleException3(string action, Hashtable ht)
    {
        string msg = "server msg = ";
        if (ht.ContainsKey("msg"))
        {
            msg = ht["msg"].ToString();
        }

        string body = ScriptLocalization.Get("data_error_sync_description");
        string tilte = ScriptLocalization.Get("data_error_title");
        if (!NetWorkDetector.Instance.IsReadyRestart())
        {
            NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.ServerError, action, msg);
        }

        NetWorkDetector.Instance.RestartOrQuitGame(body, tilte, null);
        Utils.HideNetErrorWindowBlocker();
        return false;
    }

    /// <summary>
    /// Behaves the same as HandleException3, reporting ServerError with the action and message.
    /// </summary>
    private bool HandleException4(string action, Hashtable ht)
    {
        string msg = "server msg = ";
        if (ht.ContainsKey("msg"))
        {
            msg = ht["msg"].ToString();
        }

        string body = ScriptLocalization.Get("data_error_sync_description");
        string tilte = ScriptLocalization.Get("data_error_title");
        if (!NetWorkDetector.Instance.IsReadyRestart())
        {
            NetWorkDetector.Instance.SendRestartGameError2RUM(NetWorkDetector.RestartErrorType.ServerError, action, msg);
        }

        NetWorkDetector.Instance.RestartOrQuitGame(body, tilte, null);
        Utils.HideNetErrorWindowBlocker();
        return false;
    }

    private bool HandleBanAccount(Hashtable ht)
    {
        LoginErrDialog.LoginErrLog("HandleBanAccount");

        //Show login err message
        BundleManager.Instance.LoadBasicBundle("static+basic_common");
        BundleManager.Instance.LoadBasicBundle("static+basic_gui2");
        BundleManager.Instance.LoadBasicBundle("static+scene_ui");
        BundleManager.Instance.LoadBasicBundle("static+common_mat");
        // Yields a null username when "msg" is missing or not a string; reason and end_time go
        // through Utils.TryParseLong.
        string username = ht["msg"] as string;
        long reason = Utils.TryParseLong(ht, "reason");
        long unbanTimestamp = Utils.TryParseLong(ht, "end_time");
        LoginErrDialog.LoginErrLog(string.Format("Ban Username {0}, reason {1}, unban timestamp {2}", username, reason, unbanTimestamp));

        Popup popup =
        UIManager.inst.OpenPopup("Account/LoginErrPopup", new LoginErrDialog.Parameter()
        {
            username = username,
            reason = reason,
            timestamp = unbanTimestamp
        });
        // While a maintenance announcement is stored, the popup's "z_Blocker" child is turned off
        // when it exists.
        if (GameLoadingAnnouncementPayload.Instance.AnnouncementContent!=null)
        {
            Transform blocker = popup.transform.FindChild("z_Blocker");
            if(blocker != null)
            {
                blocker.gameObject.SetActive(false);
            }
        }
        return false;
    }

    protected virtual void OnAllFileFinish(LoaderBatch info)
    {
        ShowRetry();
    }

    /// <summary>
    /// A timeout picks the network title and text; any other failure picks the data-loading ones.
    /// The dialog's retry action is Retry, which does nothing unless a subclass overrides it.
    /// </summary>
    protected void ShowRetry()
    {
        if (IsFail && CanRetry)
        {
            string tilte = ScriptLocalization.Get((IsRequestTimeout ? "network_error_title" : "data_error_title"));
            string body = ScriptLocalization.Get((IsRequestTimeout ? "network_error_description" : "data_error_loading1_description"));
            NetWorkDetector.Instance.RetryTip(Retry, tilte, body);
            Utils.HideNetErrorWindowBlocker();
        }
    }

    protected void RemoveEventHandler()
    {
        if (batch != null)
        {
            batch.processEvent -= OnOneFileDone;
            batch.finishedEvent -= OnAllFileFinish;
        }
    }

    protected virtual SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.None;
        }
    }

    /// <summary>
    /// Sets both the shared GameEngine.iTweenValue and the splash bar to the configured value for
    /// CurrentPhase.
    /// </summary>
    protected void RefreshProgress()
    {
        GameEngine.Instance.iTweenValue = SplashDataConfig.GetValue(CurrentPhase);
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase), SplashDataConfig.GetValue(CurrentPhase));
    }

    protected virtual void RefreshProgress(float value)
    {
        // The value is the overall progress; Prepare starts every state where the last one ended.
        Preloader.SplashScreen(SplashDataConfig.GetTipFromPhaseKey(CurrentPhase), value);
    }

    protected bool IsRequestTimeout { get; set; }

    protected bool IsFail { get; set; }

    protected bool CanRetry
    {
        get
        {
            return _canRetry;
        }
        set
        {
            _canRetry = value;
        }
    }

    protected virtual void Retry()
    {
    }

    protected virtual void Finish()
    {
        RemoveEventHandler();

        // Read before the stopwatch stops and before PushBI, which sends this value.
        ElapseTime = watch.ElapsedMilliseconds;
        if (!Application.isEditor)
        {
            PushBI();
        }
        watch.Stop();

        // Clearing the batch lets the next OnEnter take a new one.
        batch = null;
    }

    /// <summary>
    /// Unlike OnExit, this also clears Data and sets IsDestroy; neither method stops the stopwatch
    /// or clears the batch field.
    /// </summary>
    public void Dispose()
    {
        RemoveEventHandler();
        if (Data != null)
        {
            Data = null;
        }
        
        OnDispose();

        isDestroy = true;
    }

    protected virtual void OnDispose()
    {
    }

    public bool IsDestroy
    {
        get
        {
            return isDestroy;
        }
    }

    /// <summary>
    /// A path containing ".zip" is saved as received and LZMA-decoded beside it; any other path is
    /// written as is. WriteFileSuccess is reset first, so it always reflects this
    /// call only. Only an IOException is caught: it is treated as insufficient space and ends with
    /// the quit dialog.
    /// </summary>
    protected void WriteFile(string path, byte[] bytes)
    {
        WriteFileSuccess = false;
        try
        {
            if (path.Contains(ZIP_MARK))
            {
                Utils.WriteFile(path, bytes);

                // The target is the path cut at the first ".zip". For example, "data/cfg.json.zip"
                // becomes "data/cfg.json". The archive is kept beside it.
                Utils.WriteFile(path.Substring(0, path.IndexOf(ZIP_MARK)), Unzip(bytes));
                WriteFileSuccess = true;
            }
            else
            {
                Utils.WriteFile(path, bytes);
                WriteFileSuccess = true;
            }
        }
        catch (System.IO.IOException)
        {
            WriteFileSuccess = false;

            WriteException();
        }
    }

    protected bool WriteFileSuccess { get; set; }

    /// <summary>
    /// The input must hold 5 LZMA property bytes, then an 8-byte unpacked length read with
    /// BitConverter in the platform's byte order, then the compressed stream. For a 1000-byte input
    /// that means 13 header bytes followed by 987 compressed bytes, decoded until the stated length
    /// is written.
    /// </summary>
    protected static byte[] Unzip(byte[] bytes)
    {
        Decoder zipDecoder = new Decoder();
        MemoryStream fin = new MemoryStream(bytes);
        MemoryStream fout = new MemoryStream();

        byte[] zip_properties = new byte[5];
        fin.Read(zip_properties, 0, 5);

        byte[] filelength = new byte[8];
        fin.Read(filelength, 0, 8);

        long fileLengthLong = BitConverter.ToInt64(filelength, 0);
        zipDecoder.SetDecoderProperties(zip_properties);
        zipDecoder.Code(fin, fout, fin.Length, fileLengthLong, null);
        return fout.ToArray();
    }

    /// <summary>
    /// Shows the insufficient-space dialog through QuitGame; WriteFile calls it whenever writing
    /// throws an IOException.
    /// </summary>
    protected void WriteException()
    {
        string title = ScriptLocalization.Get("insufficient_space_title"); ;
        string content = ScriptLocalization.Get("insufficient_space_description");
        NetWorkDetector.Instance.QuitGame(title, content);
    }

    public void OnProcess()
    {
    }

    protected long ElapseTime
    {
        get
        {
            return elapseTime;
        }
        set
        {
            elapseTime = value;
        }
    }

    /// <summary>
    /// Sends one "loading" record with three fields: the step number and the phase tip text, both
    /// keyed "loading_step", and the elapsed milliseconds keyed "elapse_time".
    /// </summary>
    protected void PushBI()
    {
        string state = Utils.Object2Json(new BIDataFormat()
        {
            d_c1 = new BIStep()
            {
                value = CurrentLoadStep.ToString()
            },
            d_c2 = new BIStep()
            {
                value = SplashDataConfig.GetTipFromPhaseKey(CurrentPhase)
            },
            d_c3 = new BIStep()
            {
                value = ElapseTime.ToString(),
                key = "elapse_time"
            }
        });
        NetWorkDetector.Instance.PushBI("loading", state);
    }

    /// <summary>
    /// Detaches from the batch and runs OnDispose but leaves Data, IsDestroy and the batch field
    /// unchanged.
    /// </summary>
    public void OnExit()
    {
        RemoveEventHandler();

        OnDispose();
    }

    public class BIDataFormat
    {
        public BIStep d_c1;
        public BIStep d_c2;
        public BIStep d_c3;
    }

    /// <summary>
    /// The key defaults to "loading_step" unless set otherwise, as PushBI does for the elapsed-time
    /// field.
    /// </summary>
    public class BIStep
    {
        public string value;
        public string key = "loading_step";
    }
}
