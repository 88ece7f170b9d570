/*
 * Loading step that posts the init action to the API. On a good answer it ends the step and hands
 * the decoded reply to Preloader. Prepare sends the first request; Retry resets the batch and
 * sends a fresh one.
 */
using System.Collections;

public class LoginState : LoadBaseState
{
    public const string ACTION = "init";

    public LoginState(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "LoginState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.Login;
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        Send();
    }

    void Send()
    {
        LoaderInfo info = GetLoaderInfo(ACTION, NetApi.inst.ApiUrl);
        batch.Add(info);
        LoaderManager.inst.Add(batch, false, false);
    }

    protected override void OnOneFileDone(LoaderInfo info)
    {
        base.OnOneFileDone(info);
        // IsFail and CheckResult come from the base state, and only a passing result moves the
        // login on.
        if (!IsFail && CheckResult(info))
        {
            Finish();
            RefreshProgress();
            // The reply is decoded before being parsed as JSON into a Hashtable.
            Preloader.OnLoginFinish(Utils.Json2Object(Encryptor.LoaderDecode(info), true) as Hashtable);
        }
    }

    protected override void Retry()
    {
        ResetBatch();
        Send();
    }
}
