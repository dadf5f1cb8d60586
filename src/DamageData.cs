/*
 * Plain data carriers for damage code: a damage category enum, argument structs for saw, explosion
 * and limb collision damage, and a snapshot of a hinge joint's starting rotations and target used
 * for angle calculations.
 */
using UnityEngine;

public enum DamageType
{
    collision,
    bullet,
    other
}

public struct CircularSawCollisionArgs
{
    public Collision collision;
    public float damage;
}

public struct ExplosionDamageArgs
{
    public float mainDamage;
    public float distance;
    public float damage;
}

public struct LimbCollisionDamage
{
    public float minDamage;
    public float maxDamage;
    public float damage;
    public float damagePercent;
}

public struct JointAngleCalculationInfo
{
    public Quaternion startJointRotation;
    public Quaternion startTargetRotation;
    public Quaternion startTargetLocalRotation;
    public HingeJoint joint;
    public Transform targetTransform;
    public float worldAngleToZeroAngle;
}
