/*
 * Merges the login record with the progress saved on the device, and starts a named pipeline by
 * queuing its step data for TutorialManager. Trigger is the usual entry: it skips when a tutorial
 * is running or the pipeline is finished, otherwise it sets the current pipeline and loads it from
 * its recorded point. Step definitions are read once from a JSON text asset and cached.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

/// <summary>
/// The player's tutorial progress: the point each pipeline has reached, "finished" once done. The server's
/// record comes with the login; the progress made since is kept for the player on the device.
/// </summary>
public class NewTutorial
{
    public const string FINISHED = "finished";

    private const string SOURCE_PATH = "TextAsset/Tutorial/tutorial";

    private const string RECORD_KEY = "new_tutorial_record";

    public static bool skipTutorial;

    private static NewTutorial _instance;

    private NewTutorialRecord _record = new NewTutorialRecord();

    private TutorialSource _dataSource;

    /// <summary>
    /// Name of the pipeline being run; it is null after Dispose, which makes LoadTutorialData
    /// return at once.
    /// </summary>
    private string _tutorial;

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

    public TutorialSource DataSource
    {
        get
        {
            if (_dataSource == null)
            {
                TextAsset asset = AssetManager.Instance.Load(SOURCE_PATH) as TextAsset;
                // A missing asset yields an empty source instead of null, so DataSource never
                // returns null.
                _dataSource = asset == null ? new TutorialSource() : JsonReader.Deserialize<TutorialSource>(asset.text);
            }
            return _dataSource;
        }
    }

    public void Decode(object orgData)
    {
        // Starts from an empty record, so entries from an earlier login do not carry over.
        _record = new NewTutorialRecord();
        Hashtable hashtable = orgData as Hashtable;
        if (hashtable != null)
        {
            foreach (DictionaryEntry entry in hashtable)
            {
                // Keys and values are both stored as strings, whatever type the server sent.
                _record.currentProcess[entry.Key.ToString()] = entry.Value.ToString();
            }
        }
        // Device progress is merged second, so for the same pipeline it overrides the server's
        // point.
        string saved = PlayerPrefsEx.GetStringByUid(RECORD_KEY);
        if (!string.IsNullOrEmpty(saved))
        {
            foreach (KeyValuePair<string, string> entry in JsonReader.Deserialize<Dictionary<string, string>>(saved))
            {
                _record.currentProcess[entry.Key] = entry.Value;
            }
        }
    }

    public string Tutorial
    {
        get { return _tutorial; }
    }

    public NewTutorialRecord GetNewRecord()
    {
        return _record;
    }

    public void SetTutorialProgress(NewTutorialRecord record)
    {
        _record = record;
        // Stores the whole map as JSON under the player's uid, so the next Decode restores it.
        PlayerPrefsEx.SetStringByUid(RECORD_KEY, JsonWriter.Serialize(record.currentProcess));
        PlayerPrefsEx.Save();
    }

    public string GetRecordPoint(string tutorial)
    {
        string point;
        // An unknown pipeline gives an empty string, which LoadTutorialData treats as starting
        // from the first step.
        return _record.currentProcess.TryGetValue(tutorial, out point) ? point : string.Empty;
    }

    public void InitTutorial(string tutorial)
    {
        _tutorial = tutorial;
    }

    /// <summary>
    /// Queues the pipeline's steps from the record point (from its first step when there is none) and starts them.
    /// </summary>
    public void LoadTutorialData(string recordPoint)
    {
        List<string> steps;
        if (_tutorial == null || !DataSource.pipeline.TryGetValue(_tutorial, out steps))
        {
            return;
        }
        List<TutorialData> queue = new List<TutorialData>();
        // IndexOf gives -1 for a point not in the list, clamped to 0. For example, steps A, B, C
        // with point B queue B and then C.
        for (int i = Mathf.Max(0, steps.IndexOf(recordPoint)); i < steps.Count; i++)
        {
            foreach (TutorialSequence sequence in DataSource.seqData)
            {
                // Gathers every entry named after the step from every sequence, so one step may
                // add several entries in sequence order.
                queue.AddRange(sequence.tData.FindAll(data => data.name == steps[i]));
            }
        }
        // When no step data matches, the manager is not started.
        if (queue.Count == 0)
        {
            return;
        }
        TutorialManager.Instance.DataQueue = queue;
        TutorialManager.Instance.Startup();
    }

    public void Dispose()
    {
        _tutorial = null;
    }

    public void CheckTrigger(BuildingController building)
    {
    }

    public void TriggerCollectDragonTutorial()
    {
        Trigger("Tutorial_collect_dragon");
    }

    public void TriggerDoomPlanTutorial()
    {
    }

    public void TriigerBattleComingTutorial()
    {
        Trigger("Tutorial_new_battlecoming");
    }

    private void Trigger(string tutorial)
    {
        // A finished pipeline is never re-run, and a running tutorial blocks any new one.
        if (TutorialManager.Instance.IsRunning || GetRecordPoint(tutorial) == FINISHED)
        {
            return;
        }
        InitTutorial(tutorial);
        // The recorded point is read again here so that the queue resumes where the player
        // stopped.
        LoadTutorialData(GetRecordPoint(tutorial));
    }
}
