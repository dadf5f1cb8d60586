/*
 * Copies a HingeJoint's configuration into a HingeJointSettingsHolder ScriptableObject and
 * rebuilds a joint from one. GetSettings creates a new holder, and WriteSettingsToAsset fills an
 * existing one with the same fields. GetJoint adds a fresh joint to a rigidbody's object and
 * applies the stored configuration. Limits, motor and spring pass through struct wrappers that
 * convert back with their Get methods.
 */
using UnityEngine;
public static class HingeJointUtils
{
    public static HingeJointSettingsHolder GetSettings(HingeJoint hj)
    {
        // Made with CreateInstance at runtime; this code neither saves it as an asset nor destroys
        // it, so the caller owns it.
        HingeJointSettingsHolder holder = ScriptableObject.CreateInstance<HingeJointSettingsHolder>();
        holder.anchor = hj.anchor;
        holder.angle = hj.angle;
        holder.autoConfigureConnectedAnchor = hj.autoConfigureConnectedAnchor;
        holder.axis = hj.axis;
        holder.breakForce = hj.breakForce;
        holder.breakTorque = hj.breakTorque;
        holder.connectedAnchor = hj.connectedAnchor;
        holder.connectedBody = hj.connectedBody;
        holder.connectedMassScale = hj.connectedMassScale;
        // Angle, current force, current torque and velocity are runtime readings of the joint;
        // they are stored but not applied back by GetJoint.
        holder.currentForce = hj.currentForce;
        holder.currentTorque = hj.currentTorque;
        holder.enablePreprocessing = hj.enablePreprocessing;
        holder.enableCollision = hj.enableCollision;
        holder.limits = new JointLimitsStruct(hj.limits);
        holder.massScale = hj.massScale;
        holder.motor = new JointMotorStruct(hj.motor);
        holder.spring = new JointSpringStruct(hj.spring);
        holder.useLimits = hj.useLimits;
        holder.useMotor = hj.useMotor;
        holder.useSpring = hj.useSpring;
        holder.velocity = hj.velocity;
        return holder;
    }

    /// <summary>
    /// Copies the same fields as GetSettings; the two lists must be changed together.
    /// </summary>
    public static void WriteSettingsToAsset(HingeJointSettingsHolder holder, HingeJoint hj)
    {
        holder.anchor = hj.anchor;
        holder.angle = hj.angle;
        holder.autoConfigureConnectedAnchor = hj.autoConfigureConnectedAnchor;
        holder.axis = hj.axis;
        holder.breakForce = hj.breakForce;
        holder.breakTorque = hj.breakTorque;
        holder.connectedAnchor = hj.connectedAnchor;
        holder.connectedBody = hj.connectedBody;
        holder.connectedMassScale = hj.connectedMassScale;
        holder.currentForce = hj.currentForce;
        holder.currentTorque = hj.currentTorque;
        holder.enablePreprocessing = hj.enablePreprocessing;
        holder.enableCollision = hj.enableCollision;
        holder.limits = new JointLimitsStruct(hj.limits);
        holder.massScale = hj.massScale;
        holder.motor = new JointMotorStruct(hj.motor);
        holder.spring = new JointSpringStruct(hj.spring);
        holder.useLimits = hj.useLimits;
        holder.useMotor = hj.useMotor;
        holder.useSpring = hj.useSpring;
        holder.velocity = hj.velocity;
    }

    public static HingeJoint GetJoint(Rigidbody target, HingeJointSettingsHolder settings)
    {
        // Adds a new component on every call, even if the object already has hinge joints.
        HingeJoint hj = target.gameObject.AddComponent<HingeJoint>();
        hj.anchor = settings.anchor;
        hj.autoConfigureConnectedAnchor = settings.autoConfigureConnectedAnchor;
        hj.axis = settings.axis;
        hj.breakForce = settings.breakForce;
        hj.breakTorque = settings.breakTorque;
        hj.connectedAnchor = settings.connectedAnchor;
        // Restores the stored body reference as is, so the new joint connects to the same
        // rigidbody the source joint used.
        hj.connectedBody = settings.connectedBody;
        hj.connectedMassScale = settings.connectedMassScale;
        hj.enablePreprocessing = settings.enablePreprocessing;
        hj.enableCollision = settings.enableCollision;
        // The struct wrappers convert back to Unity's joint value types.
        hj.limits = settings.limits.GetJointLimit();
        hj.massScale = settings.massScale;
        hj.motor = settings.motor.GetJointMotor();
        hj.spring = settings.spring.GetJointSpring();
        hj.useLimits = settings.useLimits;
        hj.useMotor = settings.useMotor;
        hj.useSpring = settings.useSpring;
        return hj;
    }
}
