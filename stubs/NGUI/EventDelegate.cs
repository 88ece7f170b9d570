// Stand-in for NGUI's EventDelegate: a callback, or a method on a MonoBehaviour named by string (its
// parameters, which NGUI sets in the inspector, get their type's default value).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;

    public bool oneShot = false;

    [NonSerialized] Callback mCachedCallback;
    [NonSerialized] bool mRawDelegate = false;

    public EventDelegate()
    {
    }

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        Set(target, methodName);
    }

    public MonoBehaviour target
    {
        get { return mTarget; }
    }

    public string methodName
    {
        get { return mMethodName; }
    }

    public bool isValid
    {
        get
        {
            return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName));
        }
    }

    public void Set(Callback call)
    {
        Clear();
        if (call == null)
        {
            return;
        }
        MonoBehaviour mb = call.Target as MonoBehaviour;
        if (mb == null)
        {
            mRawDelegate = true;
            mCachedCallback = call;
        }
        else
        {
            mTarget = mb;
            mMethodName = call.Method.Name;
            mCachedCallback = call;
        }
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        Clear();
        mTarget = target;
        mMethodName = methodName;
    }

    public void Clear()
    {
        mTarget = null;
        mMethodName = null;
        mRawDelegate = false;
        mCachedCallback = null;
    }

    bool Cache()
    {
        if (mRawDelegate)
        {
            return mCachedCallback != null;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return false;
        }
        if (mCachedCallback == null)
        {
            MethodInfo method = FindMethod(mTarget.GetType(), mMethodName);
            if (method == null)
            {
                Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
                return false;
            }
            if (method.GetParameters().Length == 0)
            {
                mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, method);
            }
            else
            {
                MonoBehaviour target = mTarget;
                object[] args = method.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
                mCachedCallback = () => method.Invoke(target, args);
            }
        }
        return true;
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethods(flags).Where(x => x.Name == name && x.ReturnType == typeof(void)).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            if (m != null)
            {
                return m;
            }
        }
        return null;
    }

    public bool Execute()
    {
        if (!Cache())
        {
            return false;
        }
        mCachedCallback();
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return !isValid;
        }
        Callback callback = obj as Callback;
        if (callback != null)
        {
            if (mRawDelegate || mCachedCallback != null)
            {
                if (callback.Equals(mCachedCallback))
                {
                    return true;
                }
            }
            MonoBehaviour mb = callback.Target as MonoBehaviour;
            return mb != null && mTarget == mb && string.Equals(mMethodName, callback.Method.Name);
        }
        EventDelegate del = obj as EventDelegate;
        if (del != null)
        {
            if (ReferenceEquals(del, this))
            {
                return true;
            }
            if (mRawDelegate || del.mRawDelegate)
            {
                return mRawDelegate && del.mRawDelegate && Equals(mCachedCallback, del.mCachedCallback);
            }
            return mTarget == del.mTarget && string.Equals(mMethodName, del.mMethodName);
        }
        return false;
    }

    public override int GetHashCode()
    {
        return mMethodName == null ? 0 : mMethodName.GetHashCode();
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                del.Execute();
                if (i >= list.Count)
                {
                    break;
                }
                if (list[i] != del)
                {
                    continue;
                }
                if (del.oneShot)
                {
                    list.RemoveAt(i);
                    continue;
                }
            }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                EventDelegate del = list[i];
                if (del != null && del.isValid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            return null;
        }
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list != null)
        {
            list.Clear();
            list.Add(del);
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        return Add(list, callback, false);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null)
        {
            return null;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate existing = list[i];
            if (existing != null && existing.Equals(callback))
            {
                return existing;
            }
        }
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        Add(list, ev, ev != null && ev.oneShot);
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null)
        {
            return;
        }
        for (int i = 0; i < list.Count; ++i)
        {
            EventDelegate existing = list[i];
            if (existing != null && existing.Equals(ev))
            {
                return;
            }
        }
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                EventDelegate del = list[i];
                if (del != null && del.Equals(callback))
                {
                    list.RemoveAt(i);
                    return true;
                }
            }
        }
        return false;
    }
}
