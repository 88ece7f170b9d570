public class TinyAssistantProxy
{
    public static TinyAssistantProxy Instance = new TinyAssistantProxy();

    public bool IsRunning()
    {
        return false;
    }

    public void StartDragonFinishGuide2()
    {
        D.warn("TinyAssistantProxy.StartDragonFinishGuide2");
    }
}
