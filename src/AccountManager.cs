using UnityEngine;

public class AccountManager
{
    static AccountManager instance;

    public static AccountManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AccountManager();
            }
            return instance;
        }
    }

    public void LogoutNow()
    {
        Debug.Log("[Account] logout");
        GameEngine.Instance.MarkRestartGame(GameEngine.LoadMode.Deep);
    }
}
