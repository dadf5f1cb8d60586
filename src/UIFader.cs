/*
 * Fades all CanvasRenderers under a root between two alphas along a smoothstep curve. One
 * coroutine runs per root and is kept in fades, so a later Fade of the same root stops the earlier
 * one first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFader : SinglentonMonoBehaviour<UIFader>
{
    public static float standartFadeInTime = 0.3f;

    private Dictionary<GameObject, Coroutine> fades = new Dictionary<GameObject, Coroutine>();

    /// <summary>
    /// A new fade of the same root replaces the running one.
    /// </summary>
    public void Fade(FadeSettings settings)
    {
        Coroutine running;
        if (fades.TryGetValue(settings.fadeGroupRoot, out running) && running != null)
            StopCoroutine(running);
        fades[settings.fadeGroupRoot] = StartCoroutine(fade(settings));
    }

    public void StopFade()
    {
        // Stops every coroutine on this object, not only fades, and leaves alphas where they
        // stopped.
        StopAllCoroutines();
        fades.Clear();
    }

    /// <summary>
    /// Eases in real time, so fades run at the same speed during slowmotion.
    /// </summary>
    private IEnumerator fade(FadeSettings s)
    {
        if (s.activateRoot)
            s.fadeGroupRoot.SetActive(true);

        List<CanvasRenderer> renderers = new List<CanvasRenderer>();
        // Passing true includes inactive children; a renderer listed in fadeExceptions keeps its
        // alpha.
        foreach (CanvasRenderer r in s.fadeGroupRoot.GetComponentsInChildren<CanvasRenderer>(true))
            if (s.fadeExceptions == null || System.Array.IndexOf(s.fadeExceptions, r) < 0)
                renderers.Add(r);

        float startTime = Time.unscaledTime;
        float t = 0;
        while (t < 1)
        {
            // A fadeTime of zero or less gives t = 1 at once, so the loop sets endAlpha and ends
            // in the same frame.
            t = s.fadeTime > 0 ? Mathf.Clamp01((Time.unscaledTime - startTime) / s.fadeTime) : 1;
            // Smoothstep: t = 0.25 gives 0.15625 of the way, and t = 0.5 gives half.
            float alpha = Mathf.Lerp(s.startAlpha, s.endAlpha, t * t * (3 - 2 * t));
            foreach (CanvasRenderer r in renderers)
                r.SetAlpha(alpha);
            if (t < 1)
                yield return null;
        }

        // Without activateRoot, the root is hidden after the last alpha is set.
        if (!s.activateRoot)
            s.fadeGroupRoot.SetActive(false);
    }
}
