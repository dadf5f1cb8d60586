using UnityEngine;

/// <summary>
/// Drives the ragdoll from the animation skeleton: each frame the physics limbs' hinge springs
/// aim at the animation limbs' local angles, with the animation limbs' spring and damper.
/// </summary>
public class StickmanPhysicsAnimation : MonoBehaviour
{
    public StickmanPhysicsController physicsController;
    public StickmanAnimationController animationController;
    public bool useWeaponIK;
    public StickmanWeaponIK weaponIK;

    /// <summary>
    /// A ragdoll's limbs move by their own velocities; otherwise they are kinematic and move with
    /// the stickman's transform.
    /// </summary>
    public bool isRagdoll;
    public JointsFrequencyState jointsFrequencyState = JointsFrequencyState.default_joint;

    public void Initialize()
    {
        physicsController.physicsAnimation = this;
        animationController.Initialize(this);

        foreach (StickmanPhysicsLimb limb in physicsController.physicsLimbs)
        {
            if (limb.hj != null) limb.hj.useSpring = true;
        }
        PlayJointsFrequencyAnimation(jointsFrequencyState, -1f);
    }

    public void SetRagdoll(bool ragdoll)
    {
        isRagdoll = ragdoll;
        foreach (StickmanPhysicsLimb limb in physicsController.physicsLimbs)
        {
            limb.rb.isKinematic = !ragdoll;
        }
    }

    public void PlayNonPhysicsAnimation(string animationName, float crossFade)
    {
        animationController.PlayAnimation(animationName, crossFade);
    }

    public void PlayJointsFrequencyAnimation(JointsFrequencyState state, float crossFade)
    {
        jointsFrequencyState = state;
        animationController.PlayJointsFrequencyAnimation(state.ToString(), crossFade);
    }

    private void Update()
    {
        foreach (StickmanAnimationLimb animationLimb in animationController.animationLimbs)
        {
            HingeJoint hj = StickmanSkeletonUtils.GetPhysicsLimb(physicsController.physicsLimbs, animationLimb.GetLimbName()).hj;
            // A joint destroyed on death or broken by a hit is skipped.
            if (hj == null) continue;

            float angle = animationLimb.GetLimbTransform().localEulerAngles.z;
            JointSpring spring = hj.spring;
            spring.targetPosition = angle > 180f ? angle - 360f : angle;
            spring.spring = animationLimb.spring;
            spring.damper = animationLimb.damper;
            hj.spring = spring;
        }

        if (useWeaponIK && weaponIK != null) weaponIK.UpdateIK();
    }
}
