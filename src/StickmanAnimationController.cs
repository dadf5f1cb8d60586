/*
 * Drives a stickman's sprite skeleton through a Unity Animator and measures how its limbs line up
 * with the physics skeleton. Initialize must run before the other methods, because it links the
 * physics controller, fetches the Animator, sets sprite sorting, saves and applies poses, and
 * builds the per-limb offset group. Stunt playback remembers the last stunt name so that a
 * matching custom transition can replace the normal cross-fade. Animator layer 0 plays whole-body
 * clips and layer 1 plays joint-frequency clips.
 */
using System.Collections.Generic;
using UnityEngine;

public class StickmanAnimationController : MonoBehaviour, IStickmanSkeletonHolder
{
    /// <summary>
    /// Assigned only in Initialize; the pose and offset methods read its physicsController.
    /// </summary>
    [HideInInspector] public StickmanPhysicsAnimation animationPhysicsController;

    public StickmanAnimationLimb[] animationLimbs;
    public StickmanSkeletonPoseHolder posesHolder;

    // EDITOR VARIABLES
    [HideInInspector] public int currentEditorPoseID;
    [HideInInspector] public int currentEditorColorScheme;
    // EDITOR VARIABLES END

    private Dictionary<string, StickmanPoseConvertionInfo> initializationPoseConvertionInfo;
    /// <summary>
    /// Rebuilt by GeneratePoseConvertionInfo with one entry per animation limb, in animationLimbs
    /// order.
    /// </summary>
    public StickmanPoseConvertionInfoGroup initializationPoseConvertionGroup;

    public Color inGameSkeletonSpritesColor;

    [System.Serializable]
    public class StickmanAnimationSkeletonColorScheme
    {
        // [Color name]
        public Color[] colors;
    }
    public List<StickmanAnimationSkeletonColorScheme> colorSchemes;

    public Animator animator;

    [Header("AnimationControll")]
    public CustomStuntAnimationTransition[] customTransitions;
    [System.Serializable]
    public class CustomStuntAnimationTransition
    {
        public string startStunt;
        public string endStunt;
        public string transitionAnimation;
        /// <summary>
        /// The value -1 means the current stunt_transition_speed parameter is left unchanged.
        /// </summary>
        public float transitionTime = -1;
    }

    public float defaultStuntCrossFade = 0.35f;
    public float defaultStuntTransitionTime = 0.35f;

    /// <summary>
    /// Starts as "[none]", so the first stunt can only match a custom transition whose startStunt
    /// is that exact text.
    /// </summary>
    private string lastPlayedStuntAnimation = "[none]";

    public void Initialize(StickmanPhysicsAnimation controller)
    {
        animationPhysicsController = controller;
        animator = GetComponent<Animator>();

        for (int i = 0; i < animationLimbs.Length; i++)
        {
            // Each sprite's draw order comes from the shared table, keyed by the limb's name.
            animationLimbs[i].spriteRenderer.sortingOrder = StickmanSkeletonUtils.limbsOrderLayers[animationLimbs[i].GetLimbName()];
        }

        // The speed is the reciprocal of the time: 0.35 s gives about 2.86.
        animator.SetFloat("stunt_transition_speed", 1 / defaultStuntTransitionTime);
        // The pose is saved before "default" is applied, so SetInitializationPose can later
        // restore the authored pose.
        posesHolder.SavePose("[initializationPose]", this);
        posesHolder.ApplyPose("default", this);
        GeneratePoseConvertionInfo();
    }

    public void LevelReset()
    {
        animator.Play("standing_idle");
    }

    public void ShowAllGraphics(bool show)
    {
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.enabled = show;
        }
    }

    public void SetAnimationLimbsColor(Color color)
    {
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.color = color;
        }
    }

    public StickmanPoseConvertionInfoGroup GetInitializationConvertionGroup()
    {
        return initializationPoseConvertionGroup;
    }

    public void SetInitializationPose()
    {
        posesHolder.ApplyPose("[initializationPose]", this);
        // After restoring the pose, the physics controller is called with a null argument.
        animationPhysicsController.physicsController.CloneLimbsToAnimationLimbs(null);
    }

    public void SetRunSpeed(float runSpeed)
    {
        animator.SetFloat("RunSpeed", runSpeed);
    }

    public void SetJumpFromPositionDirection(Vector2 jumpDirection)
    {
        // Example: an angle of 45 becomes 45 / 90 = 0.5. Angles below 0 clamp to 0 and angles
        // above 90 clamp to 1.
        float angle = PhysicsUtils.GetSignedAngle(jumpDirection);

        float minAngle = 0f;
        float maxAngle = 90f;
        angle = Mathf.Clamp(angle, minAngle, maxAngle);
        float result = Mathf.Clamp01(angle / (maxAngle - minAngle));

        animator.SetFloat("JumpFromPositionDirection", result);
    }

    // SPECIAL

    public void OnJumpBlendAnimationCallback()
    {
    }

    public void PlayStuntAnimation(string stuntName)
    {
        bool specialTransitionMode = false;
        // Only the first entry matching both the previous and the requested stunt is used.
        for (int i = 0; i < customTransitions.Length; i++)
        {
            if (lastPlayedStuntAnimation == customTransitions[i].startStunt && stuntName == customTransitions[i].endStunt)
            {
                if (customTransitions[i].transitionTime != -1f)
                {
                    // Nothing here restores the default speed, so this value stays in effect for
                    // later transitions.
                    animator.SetFloat("stunt_transition_speed", 1 / customTransitions[i].transitionTime);
                }
                // The transition clip starts at once with no cross-fade, because -1 selects Play.
                PlayAnimation(customTransitions[i].transitionAnimation, -1f);
                specialTransitionMode = true;
                break;
            }
        }

        if (!specialTransitionMode)
        {
            PlayAnimation(stuntName, defaultStuntCrossFade);
        }

        // The requested stunt name is stored, not the transition clip name, so the next match keys
        // on the stunt.
        lastPlayedStuntAnimation = stuntName;
    }

    public void PlayAnimation(string animationName, float crossFadeValue = -1f)
    {
        // -1 is an exact sentinel; any other value, including 0, goes through CrossFade.
        if (crossFadeValue == -1f)
        {
            animator.Play(animationName, 0);
        }
        else
        {
            animator.CrossFade(animationName, crossFadeValue, 0);
        }
    }

    /// <summary>
    /// Mirrors PlayAnimation on Animator layer 1, but cross-fades by 0.5 s by default.
    /// </summary>
    public void PlayJointsFrequencyAnimation(string animationName, float crossFadeValue = 0.5f)
    {
        if (crossFadeValue == -1f)
        {
            animator.Play(animationName, 1);
        }
        else
        {
            animator.CrossFade(animationName, crossFadeValue, 1);
        }
    }

    private void GeneratePoseConvertionInfo()
    {
        // Both skeletons are zeroed locally first, so their offsets are measured from the same
        // parent-relative origin.
        transform.localPosition = Vector3.zero;
        animationPhysicsController.physicsController.transform.localPosition = Vector3.zero;

        initializationPoseConvertionGroup = new StickmanPoseConvertionInfoGroup();

        List<StickmanPoseConvertionInfo> convertionInfos = new List<StickmanPoseConvertionInfo>();

        for (int i = 0; i < animationLimbs.Length; i++)
        {
            string limbName = animationLimbs[i].GetLimbName();
            Transform animationLimb = (StickmanSkeletonUtils.GetSkeletonLimb(animationLimbs, limbName)).GetLimbTransform();
            // The physics limb is found by the same name, so each offset pairs limbs that share a
            // name.
            Transform physicsLimb = (StickmanSkeletonUtils.GetSkeletonLimb(animationPhysicsController.physicsController.physicsLimbs, limbName)).GetLimbTransform();

            StickmanPoseConvertionInfo convertionInfo = new StickmanPoseConvertionInfo();
            // This is a world-space offset. The rotation maps the animation limb's local x axis
            // onto the physics limb's local x axis.
            convertionInfo.relativePosition = physicsLimb.position - animationLimb.position;
            convertionInfo.relativeRotation = Quaternion.FromToRotation(animationLimb.right, physicsLimb.right);
            convertionInfo.limbName = limbName;

            convertionInfos.Add(convertionInfo);
        }

        initializationPoseConvertionGroup.convertionInfos = convertionInfos;
    }

    public StickmanSkeletonLimb[] GetSkeletonLimbs()
    {
        return animationLimbs;
    }
}

/// <summary>
/// Adds a sprite and hinge-style tuning values to the shared limb base; the overrides simply defer
/// to the base.
/// </summary>
public class StickmanAnimationLimb : StickmanSkeletonLimb
{
    public SpriteRenderer spriteRenderer;
    public float damper;

    [Header("HingeJointInfo")]
    public float spring = 200f;


    public override string GetLimbName()
    {
        return base.GetLimbName();
    }

    public override Transform GetLimbTransform()
    {
        return base.GetLimbTransform();
    }

    public override PhysicsLimbType GetPhysicsLimbType()
    {
        return base.GetPhysicsLimbType();
    }
}
