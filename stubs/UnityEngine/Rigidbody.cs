// Stand-in for Unity's Rigidbody: velocity data that forces change; Physics.Simulate moves the body.
namespace UnityEngine
{
    public enum ForceMode { Force = 0 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1f;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

    }
}
