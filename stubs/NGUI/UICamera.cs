// Stand-in for NGUI's UICamera: sends events to objects; a touch is at the world position of what it touches.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks enabled UICamera instances in list and simulates touch input: Raycast picks what a world
/// position hits, and Notify sends messages, preparing a synthetic touch for clicks. A nesting
/// counter above 10 stops re-entrant notifications, and the finally block restores the touch ID,
/// camera and hover state.
/// </summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float clickTime = 0f;
    }

    public static List<UICamera> list = new List<UICamera>();
    public static UICamera current;
    public static Camera currentCamera;
    public static int currentTouchID = -100;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static Vector3 lastWorldPosition = Vector3.zero;

    static GameObject mHover;
    static int mNotifying = 0;

    public LayerMask eventReceiverMask = -1;

    public static GameObject hoveredObject
    {
        get { return mHover; }
        set { mHover = value; }
    }

    public Camera cachedCamera
    {
        get { return GetComponent<Camera>(); }
    }

    void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
        }
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    // Sends funcName to go as NGUI does. For "OnClick" it first makes the tap the current touch,
    // at the centre of go, with go hovered while the handlers run.
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (mNotifying > 10 || !NGUITools.GetActive(go))
        {
            return;
        }
        ++mNotifying;
        bool isClick = funcName == "OnClick";
        GameObject lastHover = mHover;
        try
        {
            if (isClick)
            {
                Vector3 center = NGUIMath.WorldCenter(go);
                currentTouch.pos = new Vector2(center.x, center.y);
                currentTouch.lastPos = currentTouch.pos;
                currentTouch.delta = Vector2.zero;
                currentTouch.totalDelta = Vector2.zero;
                currentTouch.current = go;
                currentTouch.pressed = go;
                currentTouch.last = go;
                currentTouch.clickTime = Time.unscaledTime;
                currentTouchID = -1;
                lastWorldPosition = center;
                mHover = go;
                current = FindCameraFor(go.layer);
                currentCamera = current != null ? current.cachedCamera : null;
            }
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
        finally
        {
            --mNotifying;
            if (isClick)
            {
                currentTouchID = -100;
                current = null;
                if (mHover == go)
                {
                    mHover = lastHover;
                }
            }
        }
    }

    static UICamera FindCameraFor(int layer)
    {
        int mask = 1 << layer;
        for (int i = 0; i < list.Count; ++i)
        {
            UICamera cam = list[i];
            if (cam != null && cam.enabled && (cam.eventReceiverMask.value & mask) != 0)
            {
                return cam;
            }
        }
        return null;
    }

    // Finds the top object that takes taps at a world position, as NGUI's raycast against colliders
    // does, on a layer some UICamera listens to (any layer when there is no UICamera); the hit
    // becomes hoveredObject.
    public static bool Raycast(Vector3 inPos)
    {
        list.RemoveAll(c => c == null);
        GameObject best = null;
        int bestDepth = int.MinValue;
        HashSet<GameObject> seen = new HashSet<GameObject>();
        foreach (MonoBehaviour mb in FindObjectsOfType<MonoBehaviour>())
        {
            if (mb == null || !mb.enabled)
            {
                continue;
            }
            GameObject go = mb.gameObject;
            if (!go.activeInHierarchy || !seen.Add(go) || !TakesTaps(go) || !NGUIMath.Contains(go, inPos))
            {
                continue;
            }
            if (list.Count > 0 && FindCameraFor(go.layer) == null)
            {
                continue;
            }
            int depth = NGUITools.CalculateRaycastDepth(go);
            if (best == null || depth > bestDepth)
            {
                best = go;
                bestDepth = depth;
            }
        }
        mHover = best;
        if (best != null)
        {
            lastWorldPosition = inPos;
        }
        return best != null;
    }

    /// <summary>
    /// Unlike NGUI, which hits only colliders, an object without a collider still takes taps here
    /// when it has a button, listener, trigger or toggle, or declares an OnClick method; a disabled
    /// collider stops it.
    /// </summary>
    static bool TakesTaps(GameObject go)
    {
        Collider col = go.GetComponent<Collider>();
        if (col != null)
        {
            return col.enabled;
        }
        if (go.GetComponent<UIButton>() != null || go.GetComponent<UIEventListener>() != null
            || go.GetComponent<UIEventTrigger>() != null || go.GetComponent<UIToggle>() != null)
        {
            return true;
        }
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            if (mb != null && NGUITools.HasMethod(mb.GetType(), "OnClick"))
            {
                return true;
            }
        }
        return false;
    }
}
