// Stand-in for Unity's joints: HingeJoint settings as data; Physics.Simulate breaks or holds the joint.
namespace UnityEngine
{
    public struct JointLimits { public float min, max, bounciness, bounceMinVelocity, contactDistance; }
    public struct JointSpring { public float spring, damper, targetPosition; }
    public struct JointMotor { public float force, targetVelocity; public bool freeSpin; }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        /// <summary>
        /// currentForce and currentTorque are plain fields that nothing here sets, while Unity's
        /// are read-only and report the force the joint applies.
        /// </summary>
        public Vector3 anchor, axis = Vector3.right, connectedAnchor, currentForce, currentTorque;
        public bool autoConfigureConnectedAnchor = true, enableCollision, enablePreprocessing = true;
        public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity, massScale = 1f, connectedMassScale = 1f;
        [System.NonSerialized] internal bool broken;
    }

    public class HingeJoint : Joint
    {
        public float angle, velocity;
        public JointLimits limits;
        public JointSpring spring;
        public JointMotor motor;
        public bool useLimits, useSpring, useMotor;
    }
}
