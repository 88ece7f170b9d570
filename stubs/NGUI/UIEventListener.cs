// Stand-in for NGUI's UIEventListener: per-object delegates for the events UICamera sends.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    [System.NonSerialized] public object parameter;

    public VoidDelegate onSubmit;
    public VoidDelegate onClick;
    public BoolDelegate onPress;

    bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            // With no Collider this counts as enabled; NGUI also checks a Collider2D and, finding
            // neither, treats it as disabled.
            return c == null || c.enabled;
        }
    }

    void OnSubmit()
    {
        if (isColliderEnabled && onSubmit != null)
        {
            onSubmit(gameObject);
        }
    }

    void OnClick()
    {
        if (isColliderEnabled && onClick != null)
        {
            onClick(gameObject);
        }
    }

    void OnPress(bool isPressed)
    {
        if (isColliderEnabled && onPress != null)
        {
            onPress(gameObject, isPressed);
        }
    }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }
}
