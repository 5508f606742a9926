// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): the permission
// query answers granted through UnitySendMessage; local notifications are recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public string ClassName { get; }
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
        /// <summary>Every call made on any Java object: "Class.method(args)".</summary>
        public static readonly List<string> Calls = new List<string>();
        public void Call(string method, params object[] args)
        {
            Calls.Add(ClassName + "." + method + "(" + string.Join(",", args) + ")");
            AndroidBridge.Handle(ClassName, method, args);
        }
        public T Call<T>(string method, params object[] args) { Call(method, args); return default; }
        public T Get<T>(string field) => default;
        public T GetStatic<T>(string field) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(ClassName + "." + field) : default;
        public T CallStatic<T>(string method, params object[] args) { Call(method, args); return default; }
        public void CallStatic(string method, params object[] args) => Call(method, args);
        public void Dispose() { }
    }
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>What the device's Java side does for the calls the game makes.</summary>
    public static class AndroidBridge
    {
        /// <summary>(game object, method, message) the plug-in sends back with UnitySendMessage.</summary>
        public static Action<string, string, string> UnitySendMessage = (obj, method, msg) =>
            GameObject.Find(obj)?.SendMessage(method, msg, SendMessageOptions.DontRequireReceiver);
        /// <summary>The device's answers: the permission checker grants every permission and says so
        /// to the game object "AndroidNativeManager" on the next frame; runOnUiThread runs its task.</summary>
        internal static void Handle(string cls, string method, object[] args)
        {
            if (method == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable run) run();
            else if (cls == "com.dorteria.androidnative.PermissionRequester" && (method == "GetPermissions" || method == "GetRequestPermissions"))
            {
                string reply = method.Substring(3) + "\ntrue\ntrue\ntrue";
                MainThread.Post(() => UnitySendMessage("AndroidNativeManager", "CallUnityFunc", reply));
            }
        }
    }
}
