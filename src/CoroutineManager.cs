/*
 * Shared coroutine host that runs an action after a number of frames, after scaled seconds, or
 * after real seconds. It returns the Coroutine handle so callers can stop it. whileLoop only
 * builds a per-frame loop enumerator, which the caller must start themselves.
 */
using UnityEngine;
using System.Collections;
using System;

public class CoroutineManager : SinglentonMonoBehaviour<CoroutineManager>
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// Counts frames; with ticks 0 the loop is skipped, and the action runs inside this call
    /// because StartCoroutine executes up to the first yield.
    /// </summary>
    public Coroutine RunAction(Action action, long ticks)
    {
        return StartCoroutine(runAction(action, ticks));
    }

    /// <summary>
    /// An int argument resolves to the long frame-count overload, so pass 3f, not 3, to wait three
    /// seconds.
    /// </summary>
    public Coroutine RunAction(Action action, float timeDelay)
    {
        return StartCoroutine(runAction(action, timeDelay));
    }

    /// <summary>
    /// Ignores Time.timeScale, so the delay keeps real length during slow motion.
    /// </summary>
    public Coroutine RunActionNonDeltaTime(Action action, float timeDelay)
    {
        return StartCoroutine(runActionNonDeltaTime(action, timeDelay));
    }

    public IEnumerator whileLoop(float parameter, Func<float, bool> comparer, Func<float, float> increment, Action<float> action)
    {
        // Starting at 0 with a comparer of p<1 and an increment of p+0.25 calls the action with 0,
        // 0.25, 0.5 and 0.75 over four frames.
        while (comparer(parameter))
        {
            action?.Invoke(parameter);
            parameter = increment(parameter);
            yield return null;
        }
    }

    IEnumerator runAction(Action action, long ticks)
    {
        for(int i = 0; i < ticks; i++)
        {
            yield return null;
        }
        action?.Invoke();
    }

    IEnumerator runAction(Action action, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        action?.Invoke();
    }

    IEnumerator runActionNonDeltaTime(Action action, float timeDelay)
    {
        yield return new WaitForSecondsRealtime(timeDelay);
        action?.Invoke();
    }
}
