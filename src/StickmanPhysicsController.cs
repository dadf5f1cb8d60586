using UnityEngine;

/// <summary>
/// The ragdoll skeleton: its limbs report hits here, and the damage events go out to the owner.
/// </summary>
public class StickmanPhysicsController : MonoBehaviour, IStickmanSkeletonHolder
{
    public StickmanPhysicsLimb[] physicsLimbs;
    public LayerMask groundedLayerMask;
    /// <summary>
    /// Set by StickmanPhysicsAnimation.Initialize.
    /// </summary>
    [HideInInspector] public StickmanPhysicsAnimation physicsAnimation;

    /// <summary>
    /// Thresholds are on the scale of PhysicsUtils.GetDamageByCollision times the limb's modificator.
    /// </summary>
    [System.Serializable]
    public class CollisionDamageParameters
    {
        public float minCollisionDamageThreshold = 3f;
        public float maxCollisionDamageThreshold = 20f;
        public float minCollisionDamage = 5f;
        public float maxCollisionDamage = 50f;
    }
    public CollisionDamageParameters collisionDamageParameters = new CollisionDamageParameters();

    /// <summary>
    /// A limb holding on to another body through a joint.
    /// </summary>
    [System.Serializable]
    public class GrabLimb
    {
    }

    public delegate void LimbCollisionDamageEvent(CollisionDamageArgs args, StickmanPhysicsLimb limb);
    public delegate void LimbBulletDamageEvent(BulletDamageArgs args, StickmanPhysicsLimb limb);
    public delegate void LimbOtherDamageEvent(OtherDamageArgs args, StickmanPhysicsLimb limb);

    public event LimbCollisionDamageEvent OnLimbCollisionDamage;
    public event LimbBulletDamageEvent OnLimbBulletDamage;
    public event LimbOtherDamageEvent OnLimbOtherDamage;
    public event LimbCollisionEvent OnLimbCollision;

    public StickmanSkeletonLimb[] GetSkeletonLimbs()
    {
        return physicsLimbs;
    }

    public void GetLimbCollisionDamage(CollisionDamageArgs args, StickmanPhysicsLimb limb)
    {
        if (OnLimbCollisionDamage != null) OnLimbCollisionDamage(args, limb);
        if (OnLimbCollision != null) OnLimbCollision(args.collision, limb, GetCollisionDamageInfo(args.collision, limb));
    }

    public void GetLimbBulletDamage(BulletDamageArgs args, StickmanPhysicsLimb limb)
    {
        if (OnLimbBulletDamage != null) OnLimbBulletDamage(args, limb);
    }

    public void GetLimbOtherDamage(OtherDamageArgs args, StickmanPhysicsLimb limb)
    {
        if (OnLimbOtherDamage != null) OnLimbOtherDamage(args, limb);
    }

    /// <summary>
    /// Below minCollisionDamageThreshold the damagePercent is -1 (no damage); above it the damage
    /// runs from minCollisionDamage to maxCollisionDamage as the hit reaches maxCollisionDamageThreshold.
    /// </summary>
    public LimbCollisionDamage GetCollisionDamageInfo(Collision collision, StickmanPhysicsLimb limb)
    {
        CollisionDamageParameters p = collisionDamageParameters;
        float value = PhysicsUtils.GetDamageByCollision(collision) * limb.collisionDamageModificator;
        LimbCollisionDamage info = new LimbCollisionDamage() { minDamage = p.minCollisionDamage, maxDamage = p.maxCollisionDamage, damagePercent = -1f };
        if (value >= p.minCollisionDamageThreshold)
        {
            info.damagePercent = Mathf.InverseLerp(p.minCollisionDamageThreshold, p.maxCollisionDamageThreshold, value);
            info.damage = Mathf.Lerp(p.minCollisionDamage, p.maxCollisionDamage, info.damagePercent);
        }
        return info;
    }

    /// <summary>
    /// Puts every physics limb on its animation limb through the initialization convertion group,
    /// then gives the named limbs the velocities of motionInfo when there is one.
    /// </summary>
    public void CloneLimbsToAnimationLimbs(StickmanLimbPhysicsMotionInfo[] motionInfo)
    {
        StickmanAnimationController animationController = physicsAnimation.animationController;
        foreach (StickmanPoseConvertionInfo info in animationController.GetInitializationConvertionGroup().convertionInfos)
        {
            Transform animationLimb = StickmanSkeletonUtils.GetSkeletonLimb(animationController.animationLimbs, info.limbName).GetLimbTransform();
            Transform physicsLimb = StickmanSkeletonUtils.GetPhysicsLimb(physicsLimbs, info.limbName).GetLimbTransform();
            physicsLimb.position = animationLimb.position + info.relativePosition;
            physicsLimb.rotation = info.relativeRotation * animationLimb.rotation;
        }

        if (motionInfo == null) return;
        foreach (StickmanLimbPhysicsMotionInfo info in motionInfo)
        {
            StickmanPhysicsLimb limb = StickmanSkeletonUtils.GetPhysicsLimb(physicsLimbs, info.limbName);
            limb.rb.velocity = info.velocity;
            limb.rb.angularVelocity = info.angularVelocity;
        }
    }
}
