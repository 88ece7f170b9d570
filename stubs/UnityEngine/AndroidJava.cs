// Stand-in for the engine's bridge to Android's Java classes. There is no Java here: a Java class is the
// stand-in class of the same simple name (the game's Android plugins have theirs in stubs/), whose static
// methods CallStatic runs; an object read from Java runs a runnable handed to runOnUiThread at once. A
// class or method without a stand-in does nothing and gives the default value.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread")
            {
                ((AndroidJavaRunnable)args[0])();
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            this.className = className;
            string name = className.Substring(className.LastIndexOf('.') + 1);
            type = typeof(AndroidJavaClass).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && t.Namespace == null);
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object result = Run(methodName, args);
            return result is T ? (T)result : default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Run(methodName, args);
        }

        object Run(string methodName, object[] args)
        {
            MethodInfo method = type == null ? null : type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                Debug.Log("[Android] no " + className + "." + methodName + " here");
                return null;
            }
            return method.Invoke(null, args);
        }
    }
}
