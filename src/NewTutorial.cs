using System.Collections;

/// <summary>
/// The player's tutorial progress: the point each tutorial has reached, "finished" once done.
/// </summary>
public class NewTutorial
{
    public const string FINISHED = "finished";

    public static bool skipTutorial;

    private static NewTutorial _instance;

    private NewTutorialRecord _record = new NewTutorialRecord();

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

    public string CurrentTutorial { get; private set; }

    public string CurrentRecordPoint { get; private set; }

    public void Decode(object orgData)
    {
        Hashtable hashtable = orgData as Hashtable;
        if (hashtable == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in hashtable)
        {
            _record.currentProcess[entry.Key.ToString()] = entry.Value.ToString();
        }
    }

    public NewTutorialRecord GetNewRecord()
    {
        return _record;
    }

    public string GetRecordPoint(string tutorial)
    {
        string point;
        return _record.currentProcess.TryGetValue(tutorial, out point) ? point : string.Empty;
    }

    public void InitTutorial(string tutorial)
    {
        CurrentTutorial = tutorial;
    }

    public void LoadTutorialData(string recordPoint)
    {
        CurrentRecordPoint = recordPoint;
    }

    public void CheckTrigger(BuildingController building)
    {
    }

    public void TriggerCollectDragonTutorial()
    {
    }

    public void TriggerDoomPlanTutorial()
    {
    }

    public void TriigerBattleComingTutorial()
    {
    }
}
