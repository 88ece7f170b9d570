// Stand-in for NGUI's NGUITools: adding children and widgets, activation, destruction and lookups.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Static helpers for building and querying NGUI hierarchies: new children get an identity local
/// transform and the parent's layer, new widgets take the next depth above every widget in the
/// subtree, and HasMethod caches, per type and name, whether a method is declared on a class below
/// MonoBehaviour.
/// </summary>
public static class NGUITools
{
    static Dictionary<string, bool> mMethodCache = new Dictionary<string, bool>();

    public static bool GetActive(Behaviour mb)
    {
        return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    public static void SetActive(GameObject go, bool state)
    {
        SetActive(go, state, true);
    }

    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (go == null)
        {
            return;
        }
        if (state)
        {
            Activate(go.transform, compatibilityMode);
        }
        else
        {
            go.SetActive(false);
        }
    }

    // As NGUI does: when every child is inactive, activating a parent activates its children too.
    static void Activate(Transform t, bool compatibilityMode)
    {
        t.gameObject.SetActive(true);
        if (!compatibilityMode)
        {
            return;
        }
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0, imax = t.childCount; i < imax; ++i)
        {
            Activate(t.GetChild(i), true);
        }
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = GetTypeName<T>();
        return go.AddComponent<T>();
    }

    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T widget = AddChild<T>(go);
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        widget.gameObject.layer = go.layer;
        return widget;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    public static string GetTypeName<T>()
    {
        string s = typeof(T).ToString();
        if (s.StartsWith("UI"))
        {
            s = s.Substring(2);
        }
        else if (s.StartsWith("UnityEngine."))
        {
            s = s.Substring(12);
        }
        return s;
    }

    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        for (int i = 0; i < widgets.Length; ++i)
        {
            depth = Mathf.Max(depth, widgets[i].depth);
        }
        return depth + 1;
    }

    public static int CalculateRaycastDepth(GameObject go)
    {
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            return w.raycastDepth;
        }
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
        if (widgets.Length == 0)
        {
            return 0;
        }
        int depth = int.MaxValue;
        for (int i = 0; i < widgets.Length; ++i)
        {
            if (widgets[i].enabled)
            {
                depth = Mathf.Min(depth, widgets[i].raycastDepth);
            }
        }
        return depth;
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    /// <summary>
    /// Here removal always goes through Object.Destroy and takes effect only at the end of the
    /// frame; NGUI instead uses DestroyImmediate when the application is not playing.
    /// </summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null)
        {
            return;
        }
        Transform t = obj as Transform;
        GameObject go = t != null ? t.gameObject : obj as GameObject;
        if (go != null)
        {
            go.transform.SetParent(null, true);
            UnityEngine.Object.Destroy(go);
        }
        else
        {
            UnityEngine.Object.Destroy(obj);
        }
    }

    public static void AddWidgetCollider(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        UpdateWidgetCollider(box, false);
    }

    public static void UpdateWidgetCollider(GameObject go)
    {
        BoxCollider box = go != null ? go.GetComponent<BoxCollider>() : null;
        if (box != null)
        {
            UpdateWidgetCollider(box, false);
        }
    }

    public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
    {
        if (box == null)
        {
            return;
        }
        GameObject go = box.gameObject;
        UIWidget w = go.GetComponent<UIWidget>();
        if (w != null)
        {
            Vector4 dr = w.drawingDimensions;
            box.center = new Vector3((dr.x + dr.z) * 0.5f, (dr.y + dr.w) * 0.5f);
            box.size = new Vector3(dr.z - dr.x, dr.w - dr.y);
        }
        else
        {
            Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, considerInactive);
            box.center = b.center;
            box.size = new Vector3(b.size.x, b.size.y, 0f);
        }
    }

    internal static bool HasMethod(Type type, string name)
    {
        string key = type.FullName + ":" + name;
        bool found;
        if (mMethodCache.TryGetValue(key, out found))
        {
            return found;
        }
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour) && !found; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name == name)
                {
                    found = true;
                    break;
                }
            }
        }
        mMethodCache[key] = found;
        return found;
    }
}
