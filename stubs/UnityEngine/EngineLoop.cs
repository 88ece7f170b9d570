// The engine stand-in's frame loop: life cycle (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable,
// OnDestroy), coroutines, Invoke, and Destroy at the end of the frame. The Player drives it with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// One static loop holds every root, behaviour, coroutine, pending Invoke, animator and queued
    /// destroy. AddRoot and Register feed its lists, and RefreshActive drives Awake, OnEnable and
    /// OnDisable whenever activity changes. Each Step runs one frame in a fixed order and ends by
    /// carrying out the destroys queued during that frame. Reset clears all of this state between
    /// runs.
    /// </summary>
    public static class EngineLoop
    {
        /// <summary>
        /// Each Step advances game time by this fixed 1/32 s, unlike Unity, where deltaTime follows
        /// the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 32f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<Animator> animators = new List<Animator>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static event Action onFrameEnd;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float rate;
        }

        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                DestroyNow(root);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            timedDestroys.Clear();
            pendingDestroys.Clear();
            animators.Clear();
            Exceptions.Clear();
            GUILayout.shown.Clear();
            onFrameEnd = null;
            Time.Reset();
            // Seeding Random with 0 on every Reset makes runs repeat exactly, unlike Unity, which
            // seeds Random differently at each start.
            Random.InitState(0);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        public static string GuiShown(GameObject go)
        {
            List<string> texts;
            return GUILayout.shown.TryGetValue(go, out texts) ? string.Join(" | ", texts) : null;
        }

        public static IEnumerable<GameObject> Roots()
        {
            return roots.Where(r => !r.destroyed && !r.isAsset).ToList();
        }

        internal static void TrackAnimator(Animator animator)
        {
            if (!animators.Contains(animator))
            {
                animators.Add(animator);
            }
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
        }

        public static void Step()
        {
            Time.Advance(FrameTime);
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.enabledCalled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    object result = Call(b, "Start");
                    if (result is IEnumerator)
                    {
                        StartCoroutine(b, (IEnumerator)result, "Start");
                    }
                }
            }
            // This loop never calls FixedUpdate, unlike Unity, which runs FixedUpdate on its own
            // fixed timestep.
            CallAll("Update");
            animators.RemoveAll(a => a.destroyed);
            foreach (Animator a in animators.ToArray())
            {
                a.Tick(Time.deltaTime);
            }
            RunInvokes();
            RunCoroutines(false);
            CallAll("LateUpdate");
            GUILayout.shown.Clear();
            // OnGUI runs once per frame here, unlike Unity, where it can run several times a
            // frame, once for each GUI event such as Layout and Repaint.
            CallAll("OnGUI");
            RunCoroutines(true);
            if (onFrameEnd != null)
            {
                onFrameEnd();
            }
            FlushDestroys();
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.enabledCalled && b.started && !b.destroyed)
                {
                    GUILayout.drawing = b.gameObject;
                    Call(b, method);
                }
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethod);
                if (found != null)
                {
                    break;
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour b, string method)
        {
            MethodInfo m = FindMethod(b.GetType(), method, 0);
            return m == null ? null : Run(b, m, new object[0]);
        }

        static object Run(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static bool InvokeMessage(MonoBehaviour b, string method, object value)
        {
            MethodInfo m = FindMethod(b.GetType(), method, 1);
            if (m != null && (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
            {
                Run(b, m, new[] { value });
                return true;
            }
            m = FindMethod(b.GetType(), method, 0);
            if (m != null)
            {
                Run(b, m, new object[0]);
                return true;
            }
            return false;
        }

        internal static object InvokeByName(MonoBehaviour b, string method, object value)
        {
            MethodInfo m = value == null ? FindMethod(b.GetType(), method, 0) : FindMethod(b.GetType(), method, 1);
            if (m == null)
            {
                Debug.LogError("Method " + method + " not found on " + b.GetType().Name);
                return null;
            }
            return Run(b, m, value == null ? new object[0] : new[] { value });
        }

        internal static void RefreshActive(GameObject go)
        {
            if (go.destroyed || !go.InScene)
            {
                return;
            }
            foreach (Transform t in go.transform.SelfAndDescendants().ToList())
            {
                GameObject g = t.gameObject;
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.destroyed || g.destroyed)
                    {
                        continue;
                    }
                    bool active = g.activeInHierarchy && g.InScene;
                    if (active && !b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    bool shouldEnable = g.activeInHierarchy && g.InScene && b.enabled && !b.destroyed;
                    if (shouldEnable && !b.enabledCalled)
                    {
                        b.enabledCalled = true;
                        Call(b, "OnEnable");
                    }
                    else if (!shouldEnable && b.enabledCalled)
                    {
                        b.enabledCalled = false;
                        Call(b, "OnDisable");
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                timedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
            }
            else if (!pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        static void FlushDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in timedDestroys.Where(e => e.Value <= Time.time).ToList())
            {
                timedDestroys.Remove(entry);
                ScheduleDestroy(entry.Key, 0f);
            }
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList())
                    {
                        DestroyComponent(c);
                    }
                    t.gameObject.destroyed = true;
                }
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.RemoveChild(go.transform);
                }
                roots.Remove(go);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not permitted.");
                    return;
                }
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !b.destroyed)
            {
                if (b.enabledCalled)
                {
                    b.enabledCalled = false;
                    Call(b, "OnDisable");
                }
                if (b.awoken)
                {
                    Call(b, "OnDestroy");
                }
                behaviours.Remove(b);
                coroutines.RemoveAll(co => co.owner == b);
                invokes.RemoveAll(i => i.owner == b);
            }
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine, methodName);
            Advance(co);
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines.Where(c => c.owner == owner && match(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.stack.Clear();
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    co.stack.Push((IEnumerator)current);
                    continue;
                }
                co.waitFor = current;
                co.yieldFrame = Time.frameCount;
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null)
                {
                    co.resumeTime = Time.time + wait.seconds;
                }
                WaitForSecondsRealtime waitReal = current as WaitForSecondsRealtime;
                if (waitReal != null)
                {
                    co.resumeTime = Time.realtimeSinceStartup + waitReal.waitTime;
                }
                return;
            }
            co.done = true;
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitFor;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (w is WaitForSeconds || w is WaitForSecondsRealtime)
            {
                return Time.time >= co.resumeTime - 1e-5f;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            // WaitForFixedUpdate, null and any other value end up here and resume once
            // Time.frameCount has passed the frame they yielded in, unlike Unity, where
            // WaitForFixedUpdate resumes after the next physics step.
            return Time.frameCount > co.yieldFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (!co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (Ready(co, endOfFrame))
                {
                    Advance(co);
                    if (co.done)
                    {
                        coroutines.Remove(co);
                    }
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + delay, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Any(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (!invokes.Contains(entry) || entry.time > Time.time + 1e-5f)
                {
                    continue;
                }
                if (entry.rate > 0f)
                {
                    entry.time += entry.rate;
                }
                else
                {
                    invokes.Remove(entry);
                }
                if (!entry.owner.destroyed)
                {
                    InvokeByName(entry.owner, entry.method, null);
                }
            }
        }
    }
}
