// Stand-in for Unity's UnityEvent and UnityAction: a list of listeners called in order.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>(), persistentCalls = new List<UnityAction>();
        /// <summary>Stand-in's own: a listener as a scene file holds it; RemoveAllListeners keeps it, as Unity does.</summary>
        public void AddPersistentListener(UnityAction call) => persistentCalls.Add(call);
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (var call in persistentCalls.Concat(calls).ToArray()) call(); }
    }
}
