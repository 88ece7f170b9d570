/// <summary>
/// A lazily created single manager that locks and unlocks input on the city camera.
/// </summary>
public class GameDataManager
{
    private static GameDataManager _instance;

    public static GameDataManager inst
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameDataManager();
            }
            return _instance;
        }
    }

    public void LockScrolling()
    {
        // The city camera ignores scrolling input until UnlockScrolling sets the flag back.
        UI.UIManager.inst.cityCamera.LockInput = true;
    }

    public void UnlockScrolling()
    {
        UI.UIManager.inst.cityCamera.LockInput = false;
    }
}
