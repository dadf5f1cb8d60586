// Stand-in for Unity's MonoBehaviour: messages found by reflection (cached per type) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, onEnabled;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        static readonly Dictionary<(Type, string), (MethodInfo m, int n)> messages = new Dictionary<(Type, string), (MethodInfo, int)>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            EngineLoop.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        static (MethodInfo m, int n) Find(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out var e)) return e;
            for (var t = type; e.m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == message && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { e = (m, m.GetParameters().Length); break; }
            return messages[(type, message)] = e;
        }

        // Calls the named message (private or public, declared here or in a base class); false when there is none.
        internal bool Call(string message, object arg = null)
        {
            var e = Find(GetType(), message);
            if (e.m == null || destroyed) return false;
            // The message's return value is dropped, so an IEnumerator Start or other iterator
            // message runs none of its body here, while Unity runs such a Start as a coroutine.
            try { e.m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, e.n == 0 ? null : new[] { arg }, null); }
            catch (Exception x) { Debug.LogException(x); }
            return true;
        }

        // Update and LateUpdate run every frame, so they are bound once to delegates.
        [NonSerialized] Action update, lateUpdate;
        [NonSerialized] bool bound;
        internal void RunUpdate(bool late)
        {
            if (!bound) { bound = true; update = Bind("Update"); lateUpdate = Bind("LateUpdate"); }
            var a = late ? lateUpdate : update;
            if (a == null) return;
            try { a(); } catch (Exception x) { Debug.LogException(x); }
        }
        Action Bind(string message) { var e = Find(GetType(), message); return e.m != null && e.n == 0 ? (Action)Delegate.CreateDelegate(typeof(Action), this, e.m) : null; }
    }
}
