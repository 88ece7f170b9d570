// Stand-in for the iTween plugin: MoveTo adds an iTween that moves the object to "position" (local with
// "islocal") over "time" seconds, eased, then sends "oncomplete" to "oncompletetarget" (else the object).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutCubic
    }

    Vector3 from;
    Vector3 to;
    float time;
    float elapsed;
    bool local;
    EaseType ease;
    string oncomplete;
    GameObject oncompletetarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.local = args["islocal"] is bool && (bool)args["islocal"];
        tween.from = tween.local ? target.transform.localPosition : target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.time = args["time"] == null ? 1f : (float)args["time"];
        tween.ease = args["easetype"] is EaseType ? (EaseType)args["easetype"] : EaseType.easeOutCubic;
        tween.oncomplete = args["oncomplete"] as string;
        tween.oncompletetarget = args["oncompletetarget"] as GameObject ?? target;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        if (ease == EaseType.easeOutCubic)
        {
            t = 1f - (1f - t) * (1f - t) * (1f - t);
        }
        Vector3 position = Vector3.Lerp(from, to, t);
        if (local)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
        if (elapsed >= time)
        {
            Destroy(this);
            if (oncomplete != null && oncompletetarget != null)
            {
                oncompletetarget.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
