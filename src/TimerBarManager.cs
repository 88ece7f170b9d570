/// <summary>
/// Lazily created singleton that only tracks a running flag: it starts false, Startup sets it true
/// and Terminate sets it false.
/// </summary>
public class TimerBarManager
{
    private static TimerBarManager _instance;

    public static TimerBarManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TimerBarManager();
            }
            return _instance;
        }
    }

    public bool IsRunning { get; private set; }

    public void Startup()
    {
        IsRunning = true;
    }

    public void Terminate()
    {
        IsRunning = false;
    }
}
