/*
 * Singleton that drives Time.timeScale through a slow-motion sequence. It ramps from the current
 * scale to a target over transitionInDuration, holds for a fixed time or until a callback returns
 * true, then ramps back to the starting scale. All timing uses unscaled time, so the slowdown does
 * not stretch itself. Only one sequence runs at a time, marked by state and
 * currentSlowmotionCoroutine, and StopSlowmotion ends it early and sets the scale to 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlowmotionManager : SinglentonMonoBehaviour<SlowmotionManager>
{
    public enum SlowmotionState
    {
        none            = 0,
        transitionIn    = 1,
        duration        = 2,
        transitionOut   = 3
    }

    public enum SlowmotionType
    {
        constant        = 0,
        eventControlled = 1
    }

    public class SlowmotionParams
    {
        public SlowmotionType type
        {
            get
            {
                // Passing a callback makes the hold wait for it, and targetTimeScaleDuration is
                // then ignored.
                return (eventController == null) ? SlowmotionType.constant : SlowmotionType.eventControlled;
            }
        }
        public Func<bool> eventController;
        public float targetTimeScaleValue       = 0.1f;
        public float transitionInDuration       = 0.25f;
        public float transitionOutDuration      = 0.25f;
        public float targetTimeScaleDuration    = 1f;

        /// <summary>
        /// Argument order is target scale, ramp-in seconds, hold seconds, ramp-out seconds,
        /// optional callback.
        /// </summary>
        public SlowmotionParams(float tts, float tid, float d, float tod, Func<bool> ec = null)
        {
            targetTimeScaleValue = tts;
            transitionInDuration  = tid;
            targetTimeScaleDuration = d;
            transitionOutDuration = tod;
            eventController = ec;
        }
    }

    public SlowmotionState state;
    /// <summary>
    /// Read once at coroutine start into a local, so later requests overwriting this field do not
    /// alter a running sequence.
    /// </summary>
    private SlowmotionParams savedParams;
    private Coroutine currentSlowmotionCoroutine;
    public bool isRunningSlowmotion;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void StopSlowmotion()
    {
        if(currentSlowmotionCoroutine != null)
        {
            StopCoroutine(currentSlowmotionCoroutine);
            currentSlowmotionCoroutine  = null;
            state                       = SlowmotionState.none;
            // Resets to 1 rather than to the scale the sequence started from.
            Time.timeScale = 1;
        }
    }

    public void CreateSlowmotion(SlowmotionParams slowmotionParams)
    {
        // Saved before the check, so even a rejected request overwrites it; the running sequence
        // is unaffected because it copied its params earlier.
        savedParams = slowmotionParams;
        if (state == SlowmotionState.none && currentSlowmotionCoroutine == null)
        {
            currentSlowmotionCoroutine = StartCoroutine(slowmotion());
        }
        else
        {
            Debug.Log("Can't start new slowmotion before completing previous!");
        }
    }

    private IEnumerator slowmotion()
    {
        SlowmotionParams p = savedParams;
        isRunningSlowmotion = true;
        float startTime = Time.unscaledTime;
        // Restored at the end of the ramp out, so a sequence started at a non-1 scale returns to
        // that scale.
        float startTimeScale = Time.timeScale;
        float t = 0;
        state = SlowmotionState.transitionIn;

        EffectsManager.instance.PlaySoundOnce("SlowmotionIn", new SoundPlaySettings() { pitch = 1.2f, volume = 0.15f });
        float operationStartTime = startTime;
        while (Time.unscaledTime < operationStartTime + p.transitionInDuration)
        {
            // Starting at 1 with a target of 0.1 over 0.2 s, after 0.1 real seconds t is 0.5 and
            // the scale is 0.55.
            t = (Time.unscaledTime - operationStartTime) / p.transitionInDuration;
            Time.timeScale = Mathf.Lerp(startTimeScale, p.targetTimeScaleValue, t);
            yield return null;
        }
        // Snapped to the exact value, since the last loop frame stops short of t equal to 1.
        Time.timeScale = p.targetTimeScaleValue;

        state = SlowmotionState.duration;
        t = 0;
        operationStartTime = Time.unscaledTime;

        if (p.type == SlowmotionType.constant)
        {
            while (Time.unscaledTime < operationStartTime + p.targetTimeScaleDuration)
            {


                yield return null;
            }
        }
        else
        {
            // The callback is polled once per frame until it returns true.
            yield return new WaitUntil(p.eventController);
        }

        state = SlowmotionState.transitionOut;
        EffectsManager.instance.PlaySoundOnce("SlowmotionOut", new SoundPlaySettings() { pitch = 1.2f, volume = 0.15f });
        t = 0;
        operationStartTime = Time.unscaledTime;
        while (Time.unscaledTime < operationStartTime + p.transitionOutDuration)
        {
            t = (Time.unscaledTime - operationStartTime) / p.transitionOutDuration;
            Time.timeScale = Mathf.Lerp(p.targetTimeScaleValue, startTimeScale, t);
            yield return null;
        }
        // Snaps to the starting scale for the same reason as the ramp in.
        Time.timeScale = startTimeScale;
        
        state = SlowmotionState.none;
        currentSlowmotionCoroutine  = null;
        isRunningSlowmotion         = false;
    }
}
