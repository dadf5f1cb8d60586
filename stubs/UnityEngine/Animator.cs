// Stand-in for Unity's Animator: keeps the state last played on each layer; parameters are taken and nothing animates.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => states[Mathf.Max(layer, 0)] = stateName;
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1) => Play(stateName, layer);
        /// <summary>Stand-in's own: the state last played on the layer, or null.</summary>
        public string GetState(int layer) => states.TryGetValue(layer, out var s) ? s : null;

        public void SetFloat(string name, float value) { }
    }
}
