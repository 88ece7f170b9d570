// Stand-in for the iTween tweening plugin: MoveTo eases a GameObject's position over frames (world or
// local), loops when asked, and calls its "oncomplete" method by name on its "oncompletetarget" at
// each end (of every loop too, as iTween does).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutCubic,
        easeInOutCubic
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    Hashtable args;
    Vector3 from;
    Vector3 to;
    float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hashtable = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hashtable[args[i]] = args[i + 1];
        }
        return hashtable;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.args = clean;
        tween.from = tween.Position;
        Vector3 to = clean["position"] is Vector3 ? (Vector3)clean["position"] : tween.from;
        to.x = clean["x"] != null ? Convert.ToSingle(clean["x"]) : to.x;
        to.y = clean["y"] != null ? Convert.ToSingle(clean["y"]) : to.y;
        to.z = clean["z"] != null ? Convert.ToSingle(clean["z"]) : to.z;
        tween.to = to;
    }

    bool IsLocal
    {
        get { return args["islocal"] is bool && (bool)args["islocal"]; }
    }

    Vector3 Position
    {
        get { return IsLocal ? transform.localPosition : transform.position; }
        set
        {
            if (IsLocal)
            {
                transform.localPosition = value;
            }
            else
            {
                transform.position = value;
            }
        }
    }

    void Update()
    {
        float time = args["time"] != null ? Convert.ToSingle(args["time"]) : 1f;
        elapsed += Time.deltaTime;
        float t = Mathf.Clamp01(time > 0f ? elapsed / time : 1f);
        string ease = args["easetype"] == null ? "easeOutExpo" : args["easetype"].ToString();
        float e = ease == "linear" ? t : ease == "easeInOutCubic" ? (t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f) : 1f - Mathf.Pow(1f - t, 3f);
        Position = Vector3.LerpUnclamped(from, to, e);
        if (t < 1f)
        {
            return;
        }
        if (args["looptype"] != null && args["looptype"].ToString() != "none")
        {
            elapsed = 0f;
            Position = from;
        }
        else
        {
            Destroy(this);
        }
        if (args["oncomplete"] != null)
        {
            GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
            target.SendMessage(args["oncomplete"].ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }
}
