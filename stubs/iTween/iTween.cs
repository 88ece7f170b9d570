// Stand-in for the iTween tweening plugin: MoveTo eases a GameObject's position over frames (world or
// local), ValueTo sends each frame's value to its "onupdate" method, both loop when asked; Stop ends them;
// FadeTo fades the object's renderer alpha after its delay; each calls its "oncomplete" method by name on its "oncompletetarget" at each end (of every loop too).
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
    bool valueTween;
    bool fade;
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

    /// <summary>
    /// MoveTo and ValueTo ignore a "delay" argument in this stub; only FadeTo honours one, while
    /// iTween delays any of its tweens.
    /// </summary>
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

    public static void ValueTo(GameObject target, Hashtable args)
    {
        MoveTo(target, args);
        iTween[] tweens = target.GetComponents<iTween>();
        iTween tween = tweens[tweens.Length - 1];
        tween.valueTween = true;
        tween.from = new Vector3(Convert.ToSingle(tween.args["from"]), 0f, 0f);
        tween.to = new Vector3(Convert.ToSingle(tween.args["to"]), 0f, 0f);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        MoveTo(target, args);
        iTween[] tweens = target.GetComponents<iTween>();
        iTween tween = tweens[tweens.Length - 1];
        tween.fade = true;
        tween.from = new Vector3(target.GetComponent<Renderer>().material.color.a, 0f, 0f);
        tween.to = new Vector3(Convert.ToSingle(tween.args["alpha"]), 0f, 0f);
        tween.elapsed = tween.args["delay"] != null ? -Convert.ToSingle(tween.args["delay"]) : 0f;
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (Transform child in includechildren ? target.GetComponentsInChildren<Transform>() : new[] { target.transform })
        {
            Stop(child.gameObject);
        }
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            Destroy(tween);
        }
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
        // With no easetype the default "easeOutExpo" falls through to the cubic ease-out formula
        // on the next line; iTween's own easeOutExpo curve is exponential.
        string ease = args["easetype"] == null ? "easeOutExpo" : args["easetype"].ToString().ToLowerInvariant() == "linear" ? "linear" : args["easetype"].ToString();
        float e = ease == "linear" ? t : ease == "easeInOutCubic" ? (t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f) : 1f - Mathf.Pow(1f - t, 3f);
        if (valueTween && args["onupdate"] != null)
        {
            gameObject.SendMessage(args["onupdate"].ToString(), from.x + (to.x - from.x) * e, SendMessageOptions.DontRequireReceiver);
        }
        else if (fade)
        {
            Material material = GetComponent<Renderer>().material;
            Color color = material.color;
            color.a = from.x + (to.x - from.x) * e;
            material.color = color;
        }
        else if (!valueTween)
        {
            Position = Vector3.LerpUnclamped(from, to, e);
        }
        if (t < 1f)
        {
            return;
        }
        // In this stub pingPong is handled like loop and restarts from the start position, whereas
        // iTween runs a pingPong tween back the other way on each pass.
        if (args["looptype"] != null && args["looptype"].ToString() != "none")
        {
            elapsed = 0f;
            if (!valueTween)
            {
                Position = from;
            }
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
