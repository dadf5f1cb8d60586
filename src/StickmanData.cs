/*
 * Data for stickman physics: a snapshot of all HingeJoint properties, ordered joint strength
 * levels, jump and run parameters, limb kinds, enemy and player life states, enemy weapon kinds,
 * per-limb motion records, and per-limb relative pose data grouped into lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mirrors HingeJoint's properties; angle, currentForce, currentTorque and velocity are hidden in
/// the inspector, matching the read-only values on a HingeJoint.
/// </summary>
[System.Serializable]
public struct HingeJointSettings
{
    public Vector3 anchor;
    [HideInInspector]
    public float angle;
    public bool autoConfigureConnectedAnchor;
    public Vector3 axis;
    public float breakForce;
    public float breakTorque;
    public Vector3 connectedAnchor;
    public Rigidbody connectedBody;
    public float connectedMassScale;
    [HideInInspector]
    public Vector3 currentForce;
    [HideInInspector]
    public Vector3 currentTorque;
    public bool enablePreprocessing;
    public bool enableCollision;
    public JointLimits limits;
    public float massScale;
    public JointMotor motor;
    public JointSpring spring;
    public bool useLimits;
    public bool useMotor;
    public bool useSpring;
    [HideInInspector]
    public float velocity;
}

/// <summary>
/// Ordered weakest to strongest: weak_3_joint is 0, default_joint is 4 and strong_2_joint is 7.
/// </summary>
public enum JointsFrequencyState
{
    weak_3_joint,
    weak_2_joint,
    weak_1_joint,
    weak_0_joint,
    default_joint,
    strong_0_joint,
    strong_1_joint,
    strong_2_joint
}

public struct JumpEventParams
{
    public Vector2 jumpDirection;
    public float jumpForce;
}

public enum PhysicsLimbType
{
    none,
    root,
    child
}

public struct RunStartEventParams
{
    public float runForce;
}

public enum RunStartInputType
{
    jump,
    run
}

public enum StickmanEnemyState
{
    alive,
    dead
}

public enum StickmanEnemyWeaponType
{
    None,
    Pistol,
    Shotgun,
    Rifle
}

public struct StickmanLimbPhysicsMotionInfo
{
    public string limbName;
    public Vector3 velocity;
    public Vector3 angularVelocity;
}

public enum StickmanMotionStartType
{
    jump_from_position,
    run
}

public enum StickmanPlayerState
{
    alive,
    dead
}

[System.Serializable]
public struct StickmanPoseConvertionInfo
{
    public string limbName;
    public Vector3 relativePosition;
    public Quaternion relativeRotation;
}

/// <summary>
/// Wraps a list of per-limb entries so a whole pose is one serializable value.
/// </summary>
[System.Serializable]
public struct StickmanPoseConvertionInfoGroup
{
    public List<StickmanPoseConvertionInfo> convertionInfos;
}
