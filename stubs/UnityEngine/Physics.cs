// Stand-in for the Unity engine's 3D physics (Rigidbody, FixedJoint, Collider, BoxCollider,
// Collision, Physics): a small rigid-body step with gravity, box inertia, fixed joints, solid
// static colliders and trigger/collision messages from overlapping bounds. Not PhysX.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Gives the Unity 3D physics types a small fixed-step simulation. Physics.Step integrates each
    /// Rigidbody on an active object, pushes free bodies out of static solid colliders along the
    /// shallowest axis, snaps joined bodies to the body they are connected to, and then compares
    /// overlapping collider bounds with the previous step's set to send enter and exit messages.
    /// ForceMode here has only two of Unity's four modes.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1 }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        Vector3 force, torque;
        Vector3? target;

        internal FixedJoint Joint
        {
            get
            {
                var j = GetComponent<FixedJoint>();
                return j != null && j.connectedBody != null && j.connectedBody.gameObject.activeInHierarchy ? j : null;
            }
        }

        /// <summary>A joined body passes its forces to the body it is connected to.</summary>
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            var joint = Joint;
            // Unlike Unity, where a FixedJoint leaves a force on the body it is applied to, a body
            // whose joint holds a live connected body hands the force to that body, along with the
            // torque the force makes about that body's position.
            if (joint != null)
            {
                Rigidbody other = joint.connectedBody;
                other.AddForce(f, mode);
                other.AddTorque(Vector3.Cross(transform.position - other.transform.position, f), mode);
            }
            else if (mode == ForceMode.Impulse) velocity += f / mass;
            else force += f;
        }

        /// <summary>Turns through the inertia of a box from the mass and the collider's size.</summary>
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            var joint = Joint;
            if (joint != null) joint.connectedBody.AddTorque(t, mode);
            else if (mode == ForceMode.Impulse) angularVelocity += InverseInertia(t);
            else torque += t;
        }

        public void MovePosition(Vector3 position) => target = position;

        Vector3 InverseInertia(Vector3 t)
        {
            var box = GetComponent<BoxCollider>();
            Vector3 s = box != null ? box.size : Vector3.one;
            s.Scale(transform.lossyScale);
            Vector3 local = Quaternion.Inverse(transform.rotation) * t;
            float ix = mass / 12f * (s.y * s.y + s.z * s.z), iy = mass / 12f * (s.x * s.x + s.z * s.z), iz = mass / 12f * (s.x * s.x + s.y * s.y);
            return transform.rotation * new Vector3(local.x / ix, local.y / iy, local.z / iz);
        }

        internal void Integrate(float dt)
        {
            if (target.HasValue)
            {
                transform.position = target.Value;
                target = null;
            }
            if (isKinematic || Joint != null)
            {
                force = torque = Vector3.zero;
                return;
            }
            velocity += (force / mass + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            angularVelocity += InverseInertia(torque) * dt;
            angularVelocity = Vector3.ClampMagnitude(angularVelocity * (1f / (1f + dt * 0.05f)), 7f);
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            Vector3 w = angularVelocity * (0.5f * dt);
            Quaternion q = transform.rotation;
            Quaternion spin = new Quaternion(w.x, w.y, w.z, 0f) * q;
            transform.rotation = new Quaternion(q.x + spin.x, q.y + spin.y, q.z + spin.z, q.w + spin.w);
        }
    }

    /// <summary>Holds its body where it sat against the connected body; null cuts it free.</summary>
    public class FixedJoint : Component
    {
        Rigidbody connected;
        internal bool anchored;
        internal Vector3 offset;
        internal Quaternion relative;

        public Rigidbody connectedBody
        {
            get => connected;
            set
            {
                connected = value;
                anchored = false;
            }
        }

        internal void Follow()
        {
            var body = GetComponent<Rigidbody>();
            Transform other = connected.transform;
            if (!anchored)
            {
                anchored = true;
                offset = Quaternion.Inverse(other.rotation) * (transform.position - other.position);
                relative = Quaternion.Inverse(other.rotation) * transform.rotation;
            }
            transform.position = other.position + other.rotation * offset;
            transform.rotation = other.rotation * relative;
            body.velocity = connected.velocity;
            body.angularVelocity = connected.angularVelocity;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world box that holds the rotated, scaled collider.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 half = size * 0.5f;
                half.Scale(transform.lossyScale);
                Quaternion r = transform.rotation;
                Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
                Vector3 e = new Vector3(
                    Mathf.Abs(ax.x) * Mathf.Abs(half.x) + Mathf.Abs(ay.x) * Mathf.Abs(half.y) + Mathf.Abs(az.x) * Mathf.Abs(half.z),
                    Mathf.Abs(ax.y) * Mathf.Abs(half.x) + Mathf.Abs(ay.y) * Mathf.Abs(half.y) + Mathf.Abs(az.y) * Mathf.Abs(half.z),
                    Mathf.Abs(ax.z) * Mathf.Abs(half.x) + Mathf.Abs(ay.z) * Mathf.Abs(half.y) + Mathf.Abs(az.z) * Mathf.Abs(half.z));
                return new Bounds(transform.TransformPoint(center), e * 2f);
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() => touching.Clear();

        /// <summary>One fixed step: move the bodies, hold joined ones, push bodies out of solids, send messages.</summary>
        internal static void Step(float dt)
        {
            var active = Host.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            var bodies = active.SelectMany(g => g.components.OfType<Rigidbody>()).ToList();
            // A joined body's weight hangs on the body it is connected to.
            foreach (var rb in bodies.Where(b => b.useGravity && b.Joint != null)) rb.AddForce(gravity * rb.mass);
            var colliders = active.SelectMany(g => g.components.OfType<Collider>()).ToList();
            foreach (var rb in bodies) rb.Integrate(dt);
            var solids = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var rb in bodies.Where(b => !b.isKinematic && b.Joint == null))
                foreach (var own in rb.gameObject.components.OfType<Collider>().Where(c => !c.isTrigger))
                    foreach (var solid in solids)
                        PushOut(rb, own, solid);
            foreach (var rb in bodies) rb.Joint?.Follow();

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || Joined(ra, rb)) continue;
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                    if (!a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Tell(a, ra, trigger ? "OnTriggerEnter" : "OnCollisionEnter", b, rb);
                    Tell(b, rb, trigger ? "OnTriggerEnter" : "OnCollisionEnter", a, ra);
                }
            }
            // Unlike Unity, which also sends OnCollisionExit and the Stay messages, this stub
            // gives an exit message only to trigger pairs that stop overlapping, and it sends no
            // Stay messages at all.
            foreach (var pair in touching.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                if (!pair.Item1.gameObject.activeInHierarchy || !pair.Item2.gameObject.activeInHierarchy) continue;
                Tell(pair.Item1, pair.Item1.attachedRigidbody, "OnTriggerExit", pair.Item2, null);
                Tell(pair.Item2, pair.Item2.attachedRigidbody, "OnTriggerExit", pair.Item1, null);
            }
            touching = now;
        }

        static bool Joined(Rigidbody a, Rigidbody b) =>
            a != null && b != null && (a.Joint?.connectedBody == b || b.Joint?.connectedBody == a);

        static void PushOut(Rigidbody rb, Collider own, Collider solid)
        {
            Bounds a = own.bounds, b = solid.bounds;
            if (!a.Intersects(b)) return;
            Vector3 depth = new Vector3(
                System.Math.Min(a.max.x - b.min.x, b.max.x - a.min.x),
                System.Math.Min(a.max.y - b.min.y, b.max.y - a.min.y),
                System.Math.Min(a.max.z - b.min.z, b.max.z - a.min.z));
            Vector3 pos = rb.transform.position, v = rb.velocity;
            if (depth.y <= depth.x && depth.y <= depth.z)
            {
                float sign = a.center.y >= b.center.y ? 1f : -1f;
                pos.y += sign * depth.y;
                if (v.y * sign < 0f) v.y = 0f;
            }
            else if (depth.x <= depth.z)
            {
                float sign = a.center.x >= b.center.x ? 1f : -1f;
                pos.x += sign * depth.x;
                if (v.x * sign < 0f) v.x = 0f;
            }
            else
            {
                float sign = a.center.z >= b.center.z ? 1f : -1f;
                pos.z += sign * depth.z;
                if (v.z * sign < 0f) v.z = 0f;
            }
            rb.transform.position = pos;
            rb.velocity = v;
        }

        /// <summary>The message goes to the collider's object and to its Rigidbody's object.</summary>
        static void Tell(Collider self, Rigidbody body, string message, Collider other, Rigidbody otherBody)
        {
            object arg = other;
            System.Type type = typeof(Collider);
            if (message == "OnCollisionEnter")
            {
                arg = new Collision { collider = other, gameObject = otherBody != null ? otherBody.gameObject : other.gameObject };
                type = typeof(Collision);
            }
            var targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var m in go.components.OfType<MonoBehaviour>().ToList())
                    if (m.live) Host.Send(m, message, arg, type);
        }
    }
}
