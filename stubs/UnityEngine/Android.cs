// Stand-in for Unity's Android bridge: knows the few Java calls that open a URI; startActivity prints and records it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Stand-in's own: the URIs of every activity started, in order.</summary>
        public static List<string> startedActivities = new List<string>();
        readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        public void Dispose() { }

        public override string ToString() => className == "android.net.Uri" ? (string)args[0] : className;

        public T CallStatic<T>(string methodName, params object[] args)
            => className == "android.net.Uri" && methodName == "parse" ? (T)(object)new AndroidJavaObject(className, args) : default;

        public T GetStatic<T>(string fieldName) => fieldName switch
        {
            "ACTION_VIEW" => (T)(object)"android.intent.action.VIEW",
            "currentActivity" => (T)(object)new AndroidJavaObject("android.app.Activity"),
            _ => default
        };

        /// <summary>
        /// Only startActivity on an intent is acted on, and only to print and record its URI; Unity
        /// would call the named Java method on the device.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            if (methodName != "startActivity" || !(args[0] is AndroidJavaObject intent)) return;
            string uri = intent.args.Length > 1 ? intent.args[1].ToString() : "";
            Console.WriteLine("startActivity: " + intent.args[0] + " " + uri);
            startedActivities.Add(uri);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
