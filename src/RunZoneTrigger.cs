/*
 * Detects the player's run through a horizontal zone and turns it into a slow-motion aimed jump.
 * After the on_start_motion event, Update advances a state machine: the first tracked limb to
 * enter the x-range between zoneStart and zoneEnd starts slow motion, every limb must then have
 * been inside at least once, and the zone counts as left when none remain inside. While aiming,
 * DrawArrow eases the jump angle and places the arrow at the spine. The slow-motion manager is
 * given SlowmotionEventController, which fires the jump along the current angle once the zone is
 * left or a jump was forced.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunZoneTrigger : MonoBehaviour
{
    /// <summary>
    /// Update acts only on motion_started, zone_entered and zone_all_detected, so none and
    /// zone_left are idle states.
    /// </summary>
    public enum RunZoneState
    {
        none,
        motion_started,
        zone_entered,
        zone_all_detected,
        zone_left
    }

    public RunZoneState state;

    public Transform zoneStart;
    public Transform zoneEnd;

    [HideInInspector]
    public Transform[] detectionTargets;
    /// <summary>
    /// Latching per-target flags: unlike GetDetectedTargets, which counts who is inside right now,
    /// an entry stays true once its target has been seen in the zone.
    /// </summary>
    private bool[] detectedTargets;

    [HideInInspector]
    public bool forcedSlowmotionStop;

    public RunJumpDirectionArrow runJumpDirectionArrow;

    //Direction rotation params
    private float targetDirectionAngle;
    /// <summary>
    /// Angles are degrees around z measured from +x, so 0 points right and 90 straight up;
    /// currentDirectionAngle trails targetDirectionAngle through SmoothDamp.
    /// </summary>
    private float currentDirectionAngle;
    private float directionAngleSmoothDamp;

    public float minAngle = -30.0f;
    public float maxAngle = 80.0f;
    public float angleChangeSpeed = 5.0f;
    public float directionAngleSmoothTime = 0.3f;

    

    private void Awake()
    {
        Initialize();       
    }

    private void Initialize()
    {
        GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);

        // Tracks the two limb transforms named rleg3 and lleg3 of the current player skeleton, and
        // sizes the latch array to match.
        StickmanSkeletonLimb[] limbs = GameControllerBase.instance.stickmanPlayer.physicsAnimationController.animationController.GetSkeletonLimbs();

        List<Transform> limbTransforms = new List<Transform>();
        limbTransforms.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "rleg3").GetLimbTransform());
        limbTransforms.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "lleg3").GetLimbTransform());

        detectionTargets = limbTransforms.ToArray();
        detectedTargets = new bool[detectionTargets.Length];

        forcedSlowmotionStop = false;
    }

    public void LevelReset()
    {
        // Rebuilds the targets from the player's current skeleton and clears every latch, so
        // detection starts over after a reset.
        StickmanSkeletonLimb[] limbs = GameControllerBase.instance.stickmanPlayer.physicsAnimationController.animationController.GetSkeletonLimbs();

        List<Transform> limbTransforms = new List<Transform>();
        limbTransforms.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "rleg3").GetLimbTransform());
        limbTransforms.Add(StickmanSkeletonUtils.GetSkeletonLimb(limbs, "lleg3").GetLimbTransform());

        detectionTargets = limbTransforms.ToArray();
        detectedTargets = new bool[detectionTargets.Length];

        forcedSlowmotionStop = false;
    }

    public void GetJumpDirectionRotation(int direction)
    {
        // A positive direction lowers the angle: at speed 5, direction 1 and a 0.02 s frame the
        // target drops 0.1 degrees, then is clamped to [-30, 80]. Time.deltaTime is scaled, so a
        // lowered time scale slows this change too.
        targetDirectionAngle += -angleChangeSpeed * direction * Time.deltaTime;
        targetDirectionAngle = Mathf.Clamp(targetDirectionAngle, minAngle, maxAngle);
    }

    public void GetJumpInput()
    {
        // Only sets the flag; the jump itself is sent the next time SlowmotionEventController
        // runs.
        forcedSlowmotionStop = true;
    }

    private void Update()
    {
        if(state == RunZoneState.motion_started)
        {
            int targetsOnZone = GetDetectedTargets();
            // Entry needs just one tracked limb inside the range; the aim restarts at 30 degrees
            // with no leftover smoothing velocity, and slow motion is started with
            // SlowmotionEventController as its callback.
            if (targetsOnZone >= 1)
            {
                state = RunZoneState.zone_entered;

                //Set directional angle params
                currentDirectionAngle = 30.0f;
                targetDirectionAngle = 30.0f;
                directionAngleSmoothDamp = 0.0f;

                //Start slowmotion effect
                SinglentonMonoBehaviour<SlowmotionManager>.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(
                    0.1f,
                    0.2f,
                    0.0f,
                    0.5f,
                    SlowmotionEventController));
            }
        }
        else if(state == RunZoneState.zone_entered)
        {
            // Latches any limb that is strictly between the two x positions this frame; with
            // zoneStart at x 10 and zoneEnd at x 14, a limb at 12 latches and one at exactly 14
            // does not.
            for(int i = 0; i < detectedTargets.Length; i++)
            {
                if(!detectedTargets[i])
                {
                    Vector3 tempPosition = detectionTargets[i].position;
                    if (tempPosition.x > zoneStart.position.x)
                    {
                        if (tempPosition.x < zoneEnd.position.x)
                        {
                            detectedTargets[i] = true;
                        }
                    }
                }
            }

            if(IsAllTargetsDetected())
            {
                state = RunZoneState.zone_all_detected;
            }

            DrawArrow();
        }
        else if(state == RunZoneState.zone_all_detected)
        {
            //Detect that all targets have left the trigger area
            int targets = GetDetectedTargets();
            // Leaving is judged on current positions: the zone counts as left only once no tracked
            // limb is inside the range.
            if(targets == 0)
            {
                state = RunZoneState.zone_left;
            }

            DrawArrow();
        }
    }

    /// <summary>
    /// Called every frame while aiming. Smoothing uses Time.unscaledDeltaTime, so the arrow turns
    /// at real-time pace even while Time.timeScale is lowered, with a smooth time of 0.3 s by
    /// default.
    /// </summary>
    private void DrawArrow()
    {
        //Smooth the target angle
        currentDirectionAngle = Mathf.SmoothDamp(currentDirectionAngle, targetDirectionAngle, ref directionAngleSmoothDamp, directionAngleSmoothTime, Mathf.Infinity, Time.unscaledDeltaTime);

        //Draw the jump direction
        StickmanSkeletonLimb skeletonSpine = StickmanSkeletonUtils.GetSkeletonLimb(
            StickmanPlayer.instance.physicsAnimationController.animationController.GetSkeletonLimbs(),
            "spine0");
        Vector2 startPosition = skeletonSpine.GetLimbTransform().position;
        // Rotates +x by the angle around z: 30 degrees gives about (0.87, 0.5), 80 points nearly
        // straight up, and -30 points down and to the right.
        Vector2 direction = Quaternion.Euler(0.0f, 0.0f, currentDirectionAngle) * Vector3.right;

        runJumpDirectionArrow.ActivateArrow(true);
        runJumpDirectionArrow.SetArrowPosition(startPosition);
        runJumpDirectionArrow.SetArrowDirection(direction);
    }

    public void OnJumpDirectionChoose(float angle)
    {
        // Both angles are set so the jump uses the chosen angle at once, without waiting for
        // smoothing.
        currentDirectionAngle = targetDirectionAngle = angle;
        forcedSlowmotionStop = true;
    }

    private bool CheckTouchUp()
    {
        if (Input.touchCount > 0)
        {
            var t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
            {
                return true;
            }
        }

        return false;
    }

    private void SendJumpInput()
    {
        Vector2 direction = Quaternion.Euler(0.0f, 0.0f, currentDirectionAngle) * Vector3.right;

        SinglentonMonoBehaviour<InputManager>.instance.TriggerRunJumpInputEvent(new JumpEventParams()
        { 
            jumpDirection = direction,
            jumpForce = 1.0f
        });
    }

    /// <summary>
    /// Returns true once the zone is left or a jump was forced, after hiding the arrow and sending
    /// a jump with force 1 along the current angle; setting zone_left stops Update from doing
    /// anything further.
    /// </summary>
    public bool SlowmotionEventController()
    {
        if (state == RunZoneState.zone_left || forcedSlowmotionStop)
        {
            runJumpDirectionArrow.ActivateArrow(false);

            //Get jump input
            SendJumpInput();

            state = RunZoneState.zone_left;

            return true;
        }

        return false;        
    }

    private bool IsAllTargetsDetected()
    {
        // An empty target array counts as all detected.
        bool allDetected = true;

        for(int i = 0; i < detectedTargets.Length; i++)
        {
            if(!detectedTargets[i])
            {
                allDetected = false;
                break;
            }
        }

        return allDetected;
    }

    private int GetDetectedTargets()
    {
        int count = 0;

        Vector3 tempPosition;
        for (int i = 0; i < detectionTargets.Length; i++)
        {
            tempPosition = detectionTargets[i].position;
            // Strict comparisons: a limb exactly on either boundary is outside, and if zoneEnd
            // lies left of zoneStart nothing ever counts.
            if (tempPosition.x > zoneStart.position.x)
            {
                if (tempPosition.x < zoneEnd.position.x)
                {
                    count++;
                }
            }
        }

        return count;
    }

    private void OnStartMotion()
    {
        state = RunZoneState.motion_started;
    }

    private void OnDrawGizmosSelected()
    {
        // Drawn only while selected in the editor: green marks the start and red the end of the
        // x-range.
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(zoneStart.position, 0.3f);

        Gizmos.color = Color.white;
        Gizmos.DrawLine(zoneStart.position, zoneEnd.position);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(zoneEnd.position, 0.3f);
    }
}
