// Stands in for the Unity engine's physics, plainly: bodies integrated each fixed step, sphere and
// box overlaps sending the trigger and collision messages, joints as data (a fixed joint carries
// its connected body). No collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 linearVelocity;
        public float linearDamping;
        public float angularDamping = 0.05f;
        public bool isKinematic;
        public bool useGravity = true;
        internal Vector3 angularVelocity, acceleration, angularAcceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => acceleration += mode == ForceMode.Force ? force / mass : force;
        /// <summary>
        /// Torque is divided by mass here; Unity divides it by the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) => angularAcceleration += mode == ForceMode.Force ? torque / mass : torque;
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => AddTorque(transform.rotation * torque, mode);

        // Pushes away from a point moved down by upwardsModifier, falling off to nothing at radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            // A zero radius here reaches only a body at the very point; Unity then applies the
            // full force at any distance.
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (distance <= explosionRadius)
                AddForce((transform.position - explosionPosition + Vector3.up * upwardsModifier).normalized * explosionForce * (1 - distance / explosionRadius));
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        public abstract Vector3 ClosestPoint(Vector3 position);

        // The body that moves this collider: its own or the nearest parent's.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<Rigidbody>() is Rigidbody body)
                        return body;
                }
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>
        /// Neither this radius nor the box size is scaled by the transform here, while Unity scales
        /// both by the object's lossy scale.
        /// </summary>
        public override Vector3 ClosestPoint(Vector3 position)
        {
            var offset = position - transform.position;
            return offset.magnitude <= radius ? position : transform.position + offset.normalized * radius;
        }
    }

    // Axis-aligned.
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            var (centre, half) = (transform.position, size / 2);
            return new Vector3(Mathf.Clamp(position.x, centre.x - half.x, centre.x + half.x), Mathf.Clamp(position.y, centre.y - half.y, centre.y + half.y), Mathf.Clamp(position.z, centre.z - half.z, centre.z + half.z));
        }
    }

    public class Collision
    {
        public Vector3 impulse;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float massScale = 1, connectedMassScale = 1;
        /// <summary>
        /// No force or torque is ever checked against these limits here, so joints never break,
        /// unlike Unity.
        /// </summary>
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
    }

    public class FixedJoint : Joint
    {
        internal Vector3? offset;
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public class ConfigurableJoint : Joint
    {
        /// <summary>
        /// The limit is only stored; Unity keeps the connected body within it, this stub does not.
        /// </summary>
        public SoftJointLimit linearLimit;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> contacts = new();

        public static Collider[] OverlapSphere(Vector3 position, float radius) => Engine.Active<Collider>().Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        internal static void Simulate(float step)
        {
            foreach (var body in Engine.Active<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.linearVelocity = (body.linearVelocity + (body.acceleration + (body.useGravity ? gravity : Vector3.zero)) * step) * Mathf.Clamp(1 - step * body.linearDamping, 0, 1);
                    body.angularVelocity = (body.angularVelocity + body.angularAcceleration * step) * Mathf.Clamp(1 - step * body.angularDamping, 0, 1);
                    body.transform.position += body.linearVelocity * step;
                    body.transform.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * step * Mathf.Rad2Deg, body.angularVelocity) * body.transform.rotation;
                }
                body.acceleration = body.angularAcceleration = Vector3.zero;
            }
            foreach (var joint in Engine.Active<FixedJoint>())
            {
                var held = joint.connectedBody;
                if (held != null && !held.isKinematic)
                {
                    var anchor = joint.transform;
                    joint.offset ??= Quaternion.Inverse(anchor.rotation) * (held.transform.position - anchor.position);
                    held.transform.position = anchor.position + anchor.rotation * joint.offset.Value;
                    held.linearVelocity = joint.GetComponent<Rigidbody>().linearVelocity;
                }
            }
            Contacts();
        }

        // Each collider's object hears of each other collider that it touches, where a body is
        // involved and the two are not parts of one body.
        static void Contacts()
        {
            var colliders = Engine.Active<Collider>();
            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var touching = new HashSet<(Collider, Collider)>();
            foreach (var a in colliders)
            {
                foreach (var b in colliders)
                {
                    var (bodyA, bodyB) = (bodies[a], bodies[b]);
                    if (a == b || a.destroyed || b.destroyed || bodyA == bodyB || !Touch(a, b))
                        continue;
                    touching.Add((a, b));
                    bool first = !contacts.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (first)
                            Engine.Send(a.gameObject, "OnTriggerEnter", b);
                        Engine.Send(a.gameObject, "OnTriggerStay", b);
                    }
                    else if (first && (Moving(bodyA) || Moving(bodyB)))
                    {
                        var impulse = (Velocity(bodyA) - Velocity(bodyB)) / (InverseMass(bodyA) + InverseMass(bodyB));
                        // Collisions send only OnCollisionEnter here; Unity also sends
                        // OnCollisionStay and OnCollisionExit.
                        Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { impulse = impulse });
                    }
                }
            }
            foreach (var (a, b) in contacts.Where(pair => !touching.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
            {
                if (!a.destroyed && !b.destroyed)
                    Engine.Send(a.gameObject, "OnTriggerExit", b);
            }
            contacts = touching;
        }

        // The sphere, where there is one, is asked first: its closest point to the other shape lies
        // inside it exactly when the two overlap.
        static bool Touch(Collider a, Collider b)
        {
            if (b is SphereCollider && a is not SphereCollider)
                (a, b) = (b, a);
            var point = b.ClosestPoint(a.transform.position);
            return Vector3.Distance(a.ClosestPoint(point), point) < 1e-4f;
        }

        static bool Moving(Rigidbody body) => body is not null && !body.isKinematic;
        static Vector3 Velocity(Rigidbody body) => Moving(body) ? body.linearVelocity : Vector3.zero;
        static float InverseMass(Rigidbody body) => Moving(body) ? 1 / body.mass : 0;
    }
}
