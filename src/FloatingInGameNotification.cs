/*
 * A self-destroying world-space marker: an icon joined by a line to a point on a target. On Awake
 * a coroutine moves the alpha of every child SpriteRenderer along alphaCurve over alphaCurveTime
 * seconds, then destroys the object. Each frame, Update works out the target point. It then pulls
 * the icon along when following is enabled, or destroys the marker once the target is out of
 * range. Finally it stretches and turns the line to span from the icon anchor to the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BraneNor;

public class FloatingInGameNotification : MonoBehaviour
{
    
    public Transform icon;
    public Transform line;
    public SpriteRenderer lineSr;

    public Transform target;

    public Vector3 lineAnchorOffset;
    public Vector3 lineTargetOffset;

    public TargetRelativeOffset offsetType;

    public AnimationCurve alphaCurve;

    public bool enableFollowingTarget;

    public float maxDistance = 3f;
    public float iconMoveSpeed = 7f;

    public float alphaCurveTime = .5f;

    private Vector3 startLineSize;

    private Coroutine alphaCoroutine;

    public enum TargetRelativeOffset
    {
        world ,
        local,
    }

    private void Awake()
    {
        // Recorded before any resizing; Update divides by its y so that, at this scale, the line's
        // world length equals the distance.
        startLineSize = line.localScale;
        alphaCoroutine = StartCoroutine(alphaChangeCurve());
    }

    IEnumerator alphaChangeCurve()
    {
        float t = 0f;
        SpriteRenderer[] srs = GetComponentsInChildren<SpriteRenderer>();
        while (t < 1f)
        {
            // For example, with alphaCurveTime 0.5 at 60 fps, t grows by about 0.033 each frame
            // and reaches 1 after about 30 frames.
            t += Time.deltaTime / alphaCurveTime;

            for(int i=0;i<srs.Length;i++)
            {
                Color cachedColor = srs[i].color;
                cachedColor.a = alphaCurve.Evaluate(t);
                srs[i].color = cachedColor;
            }
            yield return null;
        }
        Destroy(gameObject);
    }

    private void Update()
    {
        if (target == null)
            return;

        Vector3 iconPos = icon.position + lineAnchorOffset;
        // local reads the offset in the target's own space, so it turns and scales with the
        // target; world adds the offset unrotated.
        Vector3 targetPos = offsetType == TargetRelativeOffset.local ? target.TransformPoint(lineTargetOffset) : target.position + lineTargetOffset;

        Vector3 diff = targetPos - iconPos;

        if (enableFollowingTarget)
        {
            if(diff.sqrMagnitude > maxDistance*maxDistance)
            {
                // Lerps toward the point maxDistance short of the target, along the icon-to-target
                // direction, so the icon trails at that range instead of reaching the target.
                icon.position = Vector3.Lerp(icon.position, targetPos - ((targetPos - icon.position).normalized * maxDistance), Time.deltaTime * iconMoveSpeed);

                 // The anchor and diff are recomputed so that the line matches the icon's moved
                 // position in this same frame.
                 iconPos = icon.position + lineAnchorOffset;
                 diff = targetPos - iconPos;
            }
        }
        else
        {
            if(diff.sqrMagnitude > maxDistance * maxDistance)
            {
                Destroy(gameObject);
            }
        }

        // Width stays 1. For example, a distance of 2 with startLineSize.y 0.5 gives a size height
        // of 4, which at scale 0.5 spans 2 world units.
        lineSr.size = new Vector2(1, diff.magnitude / startLineSize.y);
        line.position = iconPos + diff*0.5f;
        // Set with the midpoint position above, so the line's up axis runs from the anchor to the
        // target.
        line.up = diff.normalized;
        
        
    }

}
