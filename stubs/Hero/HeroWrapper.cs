// Stand-in for the publisher's login SDK wrapper. There is no publisher account service here: a login
// request is logged and never completes, so IsLogin stays false.
using System;

public class HeroWrapper
{
    static HeroWrapper instance;

    public Action onLoginSuccess;

    public static HeroWrapper Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HeroWrapper();
            }
            return instance;
        }
    }

    public bool IsLogin
    {
        get { return false; }
    }

    public void Login()
    {
        Log("Login requested: no publisher login service in this build");
    }

    public static void Log(string msg)
    {
        Console.WriteLine("[Hero] " + msg);
    }
}
