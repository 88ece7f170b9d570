public class TutorialManagerEx
{
    private static TutorialManagerEx _instance;

    public static TutorialManagerEx Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TutorialManagerEx();
            }
            return _instance;
        }
    }

    public void CheckFirstTutorial()
    {
    }

    public void CheckFirstCameraMove()
    {
        CitadelSystem.inst.CheckTutorial();
    }
}
