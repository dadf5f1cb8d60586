// Stand-in for Unity's 3D physics queries and colliders: every collider is a sphere round its transform's position;
// Simulate moves bodies, breaks or holds hinge joints and sends collision enter/exit messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual float sphereRadius => 0f;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool live => enabled && gameObject.activeInHierarchy;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float sphereRadius => radius;
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
        public Collider thisCollider, otherCollider;
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            this.point = point; this.normal = normal; this.thisCollider = thisCollider; this.otherCollider = otherCollider;
        }
    }

    /// <summary>What one side of a contact is told: the other collider (and its body), the other's velocity relative to this one, contacts.</summary>
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider; this.relativeVelocity = relativeVelocity; this.contacts = contacts;
        }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static bool OnMask(Collider c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>Nearest live collider on the mask whose sphere the ray enters within maxDistance; one holding the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.live || !OnMask(c, layerMask)) continue;
                Vector3 center = c.transform.position, oc = center - ray.origin;
                float r = c.sphereRadius, along = Vector3.Dot(oc, ray.direction), d2 = oc.sqrMagnitude - along * along;
                if (oc.sqrMagnitude <= r * r || along < 0 || d2 > r * r) continue;
                float t = along - Mathf.Sqrt(r * r - d2);
                if (t > best) continue;
                best = t;
                found = true;
                Vector3 p = ray.GetPoint(t);
                hitInfo = new RaycastHit { point = p, normal = (p - center).normalized, distance = t, collider = c };
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var result = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.live && OnMask(c, layerMask) && Vector3.Distance(c.transform.position, position) <= radius + c.sphereRadius) result.Add(c);
            return result.ToArray();
        }

        static bool Joined(Rigidbody a, Rigidbody b)
        {
            foreach (var j in a.GetComponents<HingeJoint>()) if (!j.broken && j.connectedBody == b) return true;
            foreach (var j in b.GetComponents<HingeJoint>()) if (!j.broken && j.connectedBody == a) return true;
            return false;
        }

        /// <summary>One step of the stand-in's physics (called by EngineLoop each frame): joints, motion, contacts.</summary>
        public static void Simulate(float dt)
        {
            if (dt <= 0) return;
            foreach (var j in Object.FindObjectsOfType<HingeJoint>())
            {
                Rigidbody rb = j.GetComponent<Rigidbody>(), other = j.connectedBody;
                if (j.broken || rb == null || other == null) continue;
                // Breaking is estimated from this body's mass and its velocity difference to the
                // connected body over unscaledDeltaTime, not from the constraint force that
                // Unity's solver computes.
                if (rb.mass * (rb.velocity - other.velocity).magnitude / Time.unscaledDeltaTime > j.breakForce)
                {
                    j.broken = true;
                    j.gameObject.SendMessage("OnJointBreak", j.breakForce, SendMessageOptions.DontRequireReceiver);
                    Object.Destroy(j);
                }
                else
                {
                    // Holding copies the connected body's velocities, so the hinge acts like a
                    // fixed joint; Unity's hinge still lets the bodies rotate about axis and
                    // applies limits, spring and motor, which nothing here reads.
                    rb.velocity = other.velocity;
                    rb.angularVelocity = other.angularVelocity;
                }
            }
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                if (!rb.isKinematic) rb.transform.position += rb.velocity * dt;

            var live = new List<(Collider c, Rigidbody rb, Vector3 pos)>();
            foreach (var c in Object.FindObjectsOfType<Collider>()) if (c.live) live.Add((c, c.attachedRigidbody, c.transform.position));
            var now = new HashSet<(Collider, Collider)>();
            var messages = new List<(Collider, Collider, string)>();
            for (int i = 0; i < live.Count; i++)
                for (int k = i + 1; k < live.Count; k++)
                {
                    var (a, ra, pa) = live[i];
                    var (b, rb, pb) = live[k];
                    float r = a.sphereRadius + b.sphereRadius;
                    if (ra == rb || (pa - pb).sqrMagnitude >= r * r || ra != null && rb != null && Joined(ra, rb)) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(pair);
                    // Only enter and exit messages are produced, and overlapping colliders are
                    // never pushed apart; Unity also sends OnCollisionStay on each step while a
                    // pair keeps touching, and it resolves the overlap.
                    if (!touching.Contains(pair)) messages.Add((pair.Item1, pair.Item2, "OnCollisionEnter"));
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null) messages.Add((pair.Item1, pair.Item2, "OnCollisionExit"));
            touching = now;
            foreach (var (a, b, message) in messages)
            {
                Send(a, b, message);
                Send(b, a, message);
            }
        }

        static void Send(Collider self, Collider other, string message)
        {
            if (self == null || other == null || !self.gameObject.activeInHierarchy) return;
            Vector3 normal = (self.transform.position - other.transform.position).normalized;
            Vector3 point = (self.transform.position - normal * self.sphereRadius + other.transform.position + normal * other.sphereRadius) * 0.5f;
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            Vector3 v = (theirs != null ? theirs.velocity : Vector3.zero) - (mine != null ? mine.velocity : Vector3.zero);
            var collision = new Collision(other, v, new ContactPoint(point, normal, self, other));
            self.gameObject.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
            if (mine != null && mine.gameObject != self.gameObject) mine.gameObject.SendMessage(message, collision, SendMessageOptions.DontRequireReceiver);
        }
    }
}
