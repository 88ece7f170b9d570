public class NewTutorial
{
    private static NewTutorial _instance;

    public static NewTutorial Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new NewTutorial();
            }
            return _instance;
        }
    }

    public void TriggerCollectDragonTutorial()
    {
    }

    public void TriigerBattleComingTutorial()
    {
    }
}
