// Stand-in for Unity's AnimationCurve, Keyframe, Gradient and gradient keys (linear between keys, clamped outside).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { m_keys = (Keyframe[])keys.Clone(); Array.Sort(m_keys, (a, b) => a.time.CompareTo(b.time)); }

        /// <summary>
        /// Keys are joined by straight lines here, where Unity eases between them with each key's
        /// tangents; before the first key and after the last the value holds, as with Unity's
        /// default wrap mode.
        /// </summary>
        public float Evaluate(float time)
        {
            var k = m_keys;
            if (k.Length == 0) return 0;
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (time < k[i].time) return k[i - 1].value + (k[i].value - k[i - 1].value) * (time - k[i - 1].time) / (k[i].time - k[i - 1].time);
            return k[k.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha, time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] m_colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        [SerializeField] GradientAlphaKey[] m_alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };

        public Color Evaluate(float time)
        {
            var k = m_colorKeys;
            var c = k.Length == 0 ? Color.white : k[k.Length - 1].color;
            for (int i = 0; i < k.Length; i++)
                if (time <= k[i].time) { c = i == 0 ? k[0].color : Color.Lerp(k[i - 1].color, k[i].color, (time - k[i - 1].time) / (k[i].time - k[i - 1].time)); break; }
            var a = m_alphaKeys;
            c.a = a.Length == 0 ? 1 : a[a.Length - 1].alpha;
            for (int i = 0; i < a.Length; i++)
                if (time <= a[i].time) { c.a = i == 0 ? a[0].alpha : Mathf.Lerp(a[i - 1].alpha, a[i].alpha, (time - a[i - 1].time) / (a[i].time - a[i - 1].time)); break; }
            return c;
        }
    }
}
