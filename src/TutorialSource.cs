/*
 * Plain data containers for tutorial steps. A TutorialData holds one step's settings, with default
 * sizes, camera smoothing and zoom. A TutorialSequence groups named steps. A TutorialSource holds
 * sequences plus a pipeline mapping a name to a list of names. NewTutorialRecord maps keys to a
 * current progress value.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialData
{
    public string name;
    public string parent;
    public int mode;
    public int npcmode;
    public string npcText;
    public int npcindex;
    public string npcImage;
    public bool isMiniMapCamera;
    public Vector3 cameraPos;
    public float smoothTime = 0.5f;
    public bool ignoreCamera = true;
    public bool lockClick;
    public int triggerType;
    public float duration = 1;
    public bool stopWait;
    public Vector2 ctSize = new Vector2(200, 200);
    public Vector3 ctPos = Vector3.zero;
    public Vector3 arrowScale = new Vector3(2.4f,2.4f,1);
    public Vector3 arrowPos = Vector3.zero; 
    public Quaternion arrowRot = Quaternion.identity;
    public Vector2 maskSize = new Vector2(200, 200);
    public float cityCameraZoom = 800f;
    public bool ignoreUI = false;

}

public class TutorialSequence
{
    public string name;
    public List<TutorialData> tData;

    public TutorialSequence()
    {
        // The lists and dictionaries are created in the constructors, so they start empty rather
        // than null.
        tData = new List<TutorialData>();
    }
}

public class TutorialSource
{
    public List<TutorialSequence> seqData;
    public Dictionary<string, List<string>> pipeline;
    public TutorialSource()
    {
        seqData = new List<TutorialSequence>();
        pipeline = new Dictionary<string, List<string>>();
        // Every new source starts with one "test" pipeline entry.
        pipeline.Add("test", new List<string>(){"testi"});
    }
}

public class NewTutorialRecord
{
    public Dictionary<string,string> currentProcess;
    public NewTutorialRecord()
    {
        currentProcess = new Dictionary<string, string>();
    }

    public void DebugLog()
    {
        
    }
}
