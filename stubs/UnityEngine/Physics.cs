// Stand-in for Unity's physics (UnityEngine), plain: rigid bodies integrated with semi-implicit
// Euler, box colliders only, a body sinking into the top of another collider is lifted back onto
// it, raycasts, and the trigger and collision messages. No physics engine is rebuilt.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None, Interpolate }

    public class Rigidbody : Component
    {
        public float mass = 1.0f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyInterpolation interpolation;

        Vector3 massCenter;
        bool massCenterSet;
        Vector3 force;
        Vector3 torque;
        bool pushed;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>Local centre of mass; by default the centre of the body's colliders.</summary>
        public Vector3 centerOfMass
        {
            get { return massCenterSet ? massCenter : LocalBounds().center; }
            set { massCenter = value; massCenterSet = true; }
        }

        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

        /// <summary>Diagonal inertia in the body's frame, of a box around its solid colliders.</summary>
        public Vector3 inertiaTensor
        {
            get
            {
                Vector3 size = LocalBounds().size;
                return new Vector3(size.y * size.y + size.z * size.z, size.x * size.x + size.z * size.z, size.x * size.x + size.y * size.y) * (mass / 12.0f);
            }
        }


        public void AddForceAtPosition(Vector3 f, Vector3 point)
        {
            force += f;
            torque += Vector3.Cross(point - worldCenterOfMass, f);
        }

        public void AddTorque(Vector3 t) { torque += t; }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            if (isKinematic) return Vector3.zero;
            return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
        }

        /// <summary>Box around the body's solid colliders, in the body's local frame.</summary>
        Bounds LocalBounds()
        {
            bool any = false;
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
            foreach (BoxCollider box in GetComponentsInChildren<BoxCollider>(true))
            {
                if (box.isTrigger || box.attachedRigidbody != this) continue;
                Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    Vector3 world = box.transform.TransformPoint(box.center) + box.transform.rotation * corner;
                    Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
                    if (!any) bounds = new Bounds(local, Vector3.zero);
                    else bounds.Encapsulate(local);
                    any = true;
                }
            }
            return any ? bounds : new Bounds(Vector3.zero, Vector3.one);
        }

        /// <summary>Awake: moving, or pushed by a force or torque in the last step (AddForce wakes a body, as in Unity).</summary>
        internal bool Moving
        {
            get { return !isKinematic && (pushed || velocity.sqrMagnitude > 1e-4f || angularVelocity.sqrMagnitude > 1e-4f); }
        }

        internal void Integrate(float dt)
        {
            if (isKinematic)
            {
                force = torque = Vector3.zero;
                return;
            }
            pushed = force.sqrMagnitude > 0 || torque.sqrMagnitude > 0;
            Quaternion r = transform.rotation;
            Vector3 com = centerOfMass;
            Vector3 comWorld = transform.position + r * com;

            velocity += (force / mass + Physics.gravity) * dt;
            velocity *= Mathf.Clamp01(1.0f - drag * dt);

            Vector3 inertia = inertiaTensor;
            Vector3 localTorque = Quaternion.Inverse(r) * torque;
            Vector3 localOmega = Quaternion.Inverse(r) * angularVelocity;
            localOmega += new Vector3(localTorque.x / inertia.x, localTorque.y / inertia.y, localTorque.z / inertia.z) * dt;
            angularVelocity = r * localOmega * Mathf.Clamp01(1.0f - angularDrag * dt);

            comWorld += velocity * dt;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 1e-6f) r = Quaternion.AngleAxis(angle, angularVelocity) * r;
            transform.rotation = r;
            transform.position = comWorld - r * com;
            force = torque = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>World box: centre, axes and half extents.</summary>
        internal Box WorldBox()
        {
            Box box;
            Quaternion r = transform.rotation;
            box.center = transform.TransformPoint(center);
            box.axes = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            Vector3 s = transform.lossyScale;
            box.half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            return box;
        }
    }

    internal struct Box
    {
        public Vector3 center;
        public Vector3[] axes;
        public Vector3 half;

        public float Radius(Vector3 axis)
        {
            return half.x * Math.Abs(Vector3.Dot(axes[0], axis)) + half.y * Math.Abs(Vector3.Dot(axes[1], axis)) + half.z * Math.Abs(Vector3.Dot(axes[2], axis));
        }

        public Vector3 Extent
        {
            get { return new Vector3(Radius(Vector3.right), Radius(Vector3.up), Radius(Vector3.forward)); }
        }

        /// <summary>The point of this box nearest to p.</summary>
        public Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - center, result = center;
            for (int i = 0; i < 3; i++)
            {
                float h = half[i];
                result += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -h, h);
            }
            return result;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        class Pair
        {
            public BoxCollider a, b;
            public bool trigger;
            public bool seen;
        }

        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(BoxCollider, BoxCollider), Pair> touching = new Dictionary<(BoxCollider, BoxCollider), Pair>();

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
            gravity = new Vector3(0, -9.81f, 0);
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore)
        {
            if (ignore)
            {
                ignored.Add((a, b));
                ignored.Add((b, a));
            }
            else
            {
                ignored.Remove((a, b));
                ignored.Remove((b, a));
            }
        }

        public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }

        static bool Live(Collider c) { return c.enabled && !c.destroyed && c.gameObject.activeInHierarchy; }

        static List<BoxCollider> LiveColliders()
        {
            List<BoxCollider> list = new List<BoxCollider>();
            foreach (GameObject go in GameObject.all)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    BoxCollider box = c as BoxCollider;
                    // Only BoxCollider is collected, so contacts, trigger and collision messages
                    // and raycasts in this stub see no other collider type. Unity's physics also
                    // handles sphere, capsule and mesh colliders.
                    if (box != null && box.enabled && !box.destroyed) list.Add(box);
                }
            }
            return list;
        }

        /// <summary>Overlap depth of two boxes (negative when apart) and the axis pushing a out of b.</summary>
        static float Overlap(Box a, Box b, out Vector3 axisOut)
        {
            axisOut = Vector3.up;
            float best = float.MaxValue;
            Vector3 d = a.center - b.center;
            List<Vector3> axes = new List<Vector3>(15);
            axes.AddRange(a.axes);
            axes.AddRange(b.axes);
            foreach (Vector3 u in a.axes)
                foreach (Vector3 v in b.axes)
                {
                    Vector3 c = Vector3.Cross(u, v);
                    if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized);
                }
            foreach (Vector3 axis in axes)
            {
                float distance = Vector3.Dot(d, axis);
                float overlap = a.Radius(axis) + b.Radius(axis) - Math.Abs(distance);
                if (overlap < best)
                {
                    best = overlap;
                    axisOut = distance >= 0 ? axis : -axis;
                }
            }
            return best;
        }

        static bool BoundsApart(Box a, Box b, float margin)
        {
            Vector3 ea = a.Extent, eb = b.Extent;
            return Math.Abs(a.center.x - b.center.x) > ea.x + eb.x + margin
                || Math.Abs(a.center.y - b.center.y) > ea.y + eb.y + margin
                || Math.Abs(a.center.z - b.center.z) > ea.z + eb.z + margin;
        }

        /// <summary>One fixed step: integrate, lift resting bodies, then trigger and collision messages.</summary>
        internal static void Simulate(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in GameObject.all)
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body != null) bodies.Add(body);
            }
            foreach (Rigidbody body in bodies) body.Integrate(dt);

            List<BoxCollider> colliders = LiveColliders();
            Dictionary<BoxCollider, Rigidbody> owner = new Dictionary<BoxCollider, Rigidbody>();
            Dictionary<BoxCollider, Box> boxes = new Dictionary<BoxCollider, Box>();
            foreach (BoxCollider c in colliders)
            {
                owner[c] = c.attachedRigidbody;
                boxes[c] = c.WorldBox();
            }

            // contact: a non-kinematic body sinking into the top of a solid collider is lifted back
            foreach (Rigidbody body in bodies)
            {
                if (body.isKinematic) continue;
                for (int pass = 0; pass < 2; pass++)
                {
                    foreach (BoxCollider mine in colliders)
                    {
                        if (owner[mine] != body || mine.isTrigger) continue;
                        Box a = mine.WorldBox();
                        foreach (BoxCollider other in colliders)
                        {
                            if (other.isTrigger || owner[other] == body || ignored.Contains((mine, other))) continue;
                            Box b = boxes[other];
                            if (BoundsApart(a, b, 0)) continue;
                            Vector3 axis;
                            float depth = Overlap(a, b, out axis);
                            // Only overlaps whose push-out axis points mostly upward (y at least
                            // 0.7) are resolved. They are resolved only by raising the body and
                            // cancelling its downward relative speed. Unlike Unity's solver, there
                            // is no sideways or downward push, no friction and no bounce, and the
                            // collider underneath is never moved.
                            if (depth <= 0 || axis.y < 0.7f) continue;
                            float lift = depth / axis.y;
                            body.transform.position = body.transform.position + Vector3.up * lift;
                            a.center += Vector3.up * lift;
                            Rigidbody otherBody = owner[other];
                            Vector3 point = b.Closest(a.center);
                            float relative = body.velocity.y - (otherBody != null ? otherBody.GetPointVelocity(point).y : 0);
                            if (relative < 0) body.velocity.y -= relative;
                        }
                    }
                }
            }

            // overlaps: triggers and collisions
            foreach (BoxCollider c in colliders) boxes[c] = c.WorldBox();
            foreach (Pair p in touching.Values) p.seen = false;
            for (int i = 0; i < colliders.Count; i++)
            {
                BoxCollider a = colliders[i];
                Box boxA = boxes[a];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider b = colliders[j];
                    Rigidbody ra = owner[a], rb = owner[b];
                    if ((ra == null && rb == null) || ra == rb || ignored.Contains((a, b))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    Box boxB = boxes[b];
                    if (BoundsApart(boxA, boxB, 0.01f)) continue;
                    Vector3 axis;
                    if (Overlap(boxA, boxB, out axis) < -0.005f) continue;
                    Pair pair;
                    if (!touching.TryGetValue((a, b), out pair))
                    {
                        pair = new Pair { a = a, b = b, trigger = trigger };
                        touching[(a, b)] = pair;
                        pair.seen = true;
                        Send(pair, "Enter", boxA, boxB, axis);
                    }
                    else
                    {
                        pair.seen = true;
                        if (trigger || (ra != null && ra.Moving) || (rb != null && rb.Moving)) Send(pair, "Stay", boxA, boxB, axis);
                    }
                }
            }
            foreach (Pair p in new List<Pair>(touching.Values))
            {
                if (p.seen) continue;
                touching.Remove((p.a, p.b));
                // no exit message for a collider that was disabled, deactivated or destroyed
                if (colliders.Contains(p.a) && colliders.Contains(p.b)) Send(p, "Exit", p.a.WorldBox(), p.b.WorldBox(), Vector3.up);
            }
        }

        static void Send(Pair p, string phase, Box boxA, Box boxB, Vector3 axis)
        {
            // a message of this step may have disabled or deactivated a collider of the pair
            if (!Live(p.a) || !Live(p.b)) return;
            if (p.trigger)
            {
                Deliver(p.a, "OnTrigger" + phase, p.b);
                Deliver(p.b, "OnTrigger" + phase, p.a);
                return;
            }
            // Each collision carries a single contact point, midway between the two boxes' nearest
            // points. Unity fills contacts with the points its solver found, often more than one.
            Vector3 point = (boxB.Closest(boxA.center) + boxA.Closest(boxB.center)) * 0.5f;
            Deliver(p.a, "OnCollision" + phase, MakeCollision(p.a, p.b, point, axis));
            Deliver(p.b, "OnCollision" + phase, MakeCollision(p.b, p.a, point, -axis));
        }

        static Collision MakeCollision(Collider mine, Collider other, Vector3 point, Vector3 normal)
        {
            return new Collision
            {
                collider = other,
                contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = mine, otherCollider = other } }
            };
        }

        /// <summary>To the collider's GameObject and, when it differs, to its rigidbody's GameObject.</summary>
        static void Deliver(Collider c, string message, object value)
        {
            c.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject) body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
        }

        /// <summary>Nearest hit of an enabled collider on an active object in layerMask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            direction = direction.normalized;
            bool found = false;
            foreach (BoxCollider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Box box = c.WorldBox();
                float near = 0, far = distance;
                int hitAxis = -1;
                float hitSign = 1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = Vector3.Dot(origin - box.center, box.axes[i]);
                    float d = Vector3.Dot(direction, box.axes[i]);
                    float h = box.half[i];
                    if (Math.Abs(d) < 1e-8f)
                    {
                        if (Math.Abs(o) > h) miss = true;
                        continue;
                    }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    float sign = -Math.Sign(d);
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    if (t1 > near) { near = t1; hitAxis = i; hitSign = sign; }
                    if (t2 < far) far = t2;
                    if (near > far) miss = true;
                }
                // When the origin is inside the box, near stays 0 and the box counts as hit at the
                // origin, with the reversed ray direction as its normal. Unity's raycast does not
                // report a collider that contains its origin.
                if (miss || (found && near >= hit.distance)) continue;
                found = true;
                hit.distance = near;
                hit.point = origin + direction * near;
                hit.normal = hitAxis >= 0 ? box.axes[hitAxis] * hitSign : -direction;
                hit.collider = c;
            }
            return found;
        }
    }
}
