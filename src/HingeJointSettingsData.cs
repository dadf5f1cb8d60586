/*
 * A ScriptableObject asset, created from the editor menu, that stores a full set of hinge joint
 * settings. Three serializable classes mirror Unity's JointSpring, JointLimits and JointMotor
 * structs. Each mirror copies every field of its struct in its constructor and builds a new struct
 * in its Get method, so values can move between a HingeJoint and the asset. The fields hidden from
 * the inspector match read-only runtime state of a hinge joint.
 */
using System;
using UnityEngine;
using BraneNor;

[CreateAssetMenu(fileName = "HingeJointSettingsData", menuName = "HingeJointUtils/CreateSettingsAsset", order = 1)]
public class HingeJointSettingsHolder : ScriptableObject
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
    /// <summary>
    /// These hold the wrapper classes instead of Unity's structs directly; they are converted with
    /// the Get methods.
    /// </summary>
    public JointLimitsStruct limits;
    public float massScale;
    public JointMotorStruct motor;
    public JointSpringStruct spring;
    public bool useLimits;
    public bool useMotor;
    public bool useSpring;
    [HideInInspector]
    public float velocity;

}

[Serializable]
public class JointSpringStruct
{
    public float damper;
    public float spring;
    public float targetPosition;

    /// <summary>
    /// Copies all three JointSpring fields, so converting back with GetJointSpring gives an equal
    /// struct.
    /// </summary>
    public JointSpringStruct(JointSpring s)
    {
        this.damper = s.damper;
        this.spring = s.spring;
        this.targetPosition = s.targetPosition;
    }

    /// <summary>
    /// JointSpring is a struct, so the caller gets its own copy; changing it does not change this
    /// object.
    /// </summary>
    public JointSpring GetJointSpring()
    {
        return new JointSpring
        {
            damper = damper,
            spring = spring,
            targetPosition = targetPosition
        };
    }
}

[Serializable]
public class JointLimitsStruct
{
    public float min;
    public float max;
    public float bounciness;
    public float bounceMinVelocity;
    public float contactDistance;

    /// <summary>
    /// Copies all five JointLimits fields, so min, max, bounce settings and contactDistance all
    /// round-trip.
    /// </summary>
    public JointLimitsStruct(JointLimits l)
    {
        this.min = l.min;
        this.max = l.max;
        this.bounciness = l.bounciness;
        this.bounceMinVelocity = l.bounceMinVelocity;
        this.contactDistance = l.contactDistance;
    }

    /// <summary>
    /// Returns a new struct built from the stored fields; bounceMinVelocity and contactDistance are
    /// included along with the range.
    /// </summary>
    public JointLimits GetJointLimit()
    {
        return new JointLimits
        {
            min = this.min,
            max = this.max,
            bounciness = this.bounciness,
            bounceMinVelocity = this.bounceMinVelocity,
            contactDistance = this.contactDistance
        };

    }
}

[Serializable]
public class JointMotorStruct
{
    public float force;
    public bool freeSpin;
    public float targetVelocity;

    /// <summary>
    /// Copies force, freeSpin and targetVelocity, which GetJointMotor restores unchanged.
    /// </summary>
    public JointMotorStruct(JointMotor m)
    {
        this.force = m.force;
        this.freeSpin = m.freeSpin;
        this.targetVelocity = m.targetVelocity;
    }

    public JointMotor GetJointMotor()
    {
        return new JointMotor
        {
            force = force,
            freeSpin = freeSpin,
            targetVelocity = targetVelocity
        };
    }
}
