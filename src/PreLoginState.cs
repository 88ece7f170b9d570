/*
 * Holds the loading sequence at a login step when the build uses the Hero define and HeroWrapper
 * is not logged in, and otherwise finishes at once. It starts a HeroWrapper login and shows the
 * splash screen's start-game button, whose click starts the login again. It finishes when
 * HeroWrapper reports success, and Finish tells Preloader.
 */
using UnityEngine;

public class PreLoginState : LoadBaseState {
    private int retryTimes;
    private const int MaxRetry = 5;

    public PreLoginState(int step) : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "PreLoginState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.Prelogin;
        }
    }
    protected override void Prepare()
    {
        base.Prepare();
        if (CustomDefine.IsHeroDefine()&&!HeroWrapper.Instance.IsLogin)
        {
            HeroWrapper.Instance.onLoginSuccess = OnLoginSuccessHandler;
            UI.UIManager.inst.splashScreen.onStartGameClickedCallback = OnStartGameClicked;
            HeroWrapper.Instance.Login();
            UI.UIManager.inst.splashScreen.ShowStartGameBtn();
        }
        else
        {
            Finish();
        }
    }

    private void Update37AppConfig()
    {
    }

    override protected void Finish()
    {
        base.Finish();
        Preloader.OnPreLoginFinish();
    }
    private void ShowLoginWindow()
    {
        if (CustomDefine.IsHeroDefine())
        {
            HeroWrapper.Instance.Login();
        }
    }

    private void OnStartGameClicked()
    {
        ShowLoginWindow();
    }
    private void OnLoginSuccessHandler()
    {
        if (CustomDefine.IsHeroDefine())
        {
            // The success callback is cleared and the button hidden before finishing, so a later
            // login event does not finish the state again.
            HeroWrapper.Instance.onLoginSuccess = null;
            UI.UIManager.inst.splashScreen.HideStartGameBtn();
            Finish();
        }
    }
    private void OnLoginFailureHandler()
    {
        if (CustomDefine.IsHeroDefine())
        {
            HeroWrapper.Log("[PreLoginState] OnLoginFailureHandler");
        }
    }
}
