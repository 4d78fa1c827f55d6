// Stand-in for UnityEngine.Physics, RaycastHit, Collision and ContactPoint: plain physics, no
// solver. Bodies integrate forces and gravity within their constraints; static colliders hold them
// up, or stop them where they stand higher than a step; wheels drive, brake and keep their body upright on the ground; triggers and collisions raise
// their messages (minus the layer pairs ignored); ray, sphere-cast and overlap queries test sphere,
// capsule and box colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each fixed step first integrates every non-kinematic rigidbody on an active object on its
    /// own. It then tests each collider pair that has at least one body, and it keeps the set of
    /// touching pairs until the next step, so only a pair's first overlap raises an Enter message.
    /// Unlike Unity, there is no solver between bodies: only a static collider pushes a body out,
    /// and two overlapping bodies keep their velocities.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 impulse { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static HashSet<long> touching = new HashSet<long>();
        private static readonly bool[,] ignored = new bool[32, 32];

        // The layer collision matrix of the project's physics settings.
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        // The enabled colliders of active objects (wheels apart).
        static List<Collider> Colliders()
        {
            Collider.all.RemoveAll(c => c.destroyed || c.gameObject == null || c.gameObject.destroyed || c.gameObject.isAsset);
            return Collider.all.FindAll(c => c.enabled && !(c is WheelCollider) && c.gameObject.activeInHierarchy);
        }

        static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

        // ---- queries ----
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            // A ray that starts inside a box, sphere or capsule hits it at the origin itself, at
            // distance 0, in this stub. Unity does not report colliders that contain the ray's
            // origin.
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, c => InMask(c, layerMask));
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, c => InMask(c, layerMask));
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Colliders())
                if (InMask(c, layerMask) && Distance(c, position, position, radius) <= 0f) found.Add(c);
            return found.ToArray();
        }

        internal static bool CastStatic(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            return Cast(origin, 0f, direction, out hitInfo, maxDistance, c => !c.isTrigger && c.attachedRigidbody == null);
        }

        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, System.Func<Collider, bool> accept)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders())
            {
                if (!accept(c)) continue;
                if (RayHit(c, origin, direction, radius, maxDistance, out float t, out Vector3 normal) && t < best)
                {
                    best = t;
                    hitInfo.collider = c;
                    hitInfo.normal = normal;
                    hitInfo.point = origin + direction * t - normal * radius;
                }
            }
            return hitInfo.collider != null;
        }

        // A sphere around the collider, to skip the exact tests cheaply.
        static void Around(Collider c, out Vector3 center, out float r)
        {
            if (c.Segment(out Vector3 a, out Vector3 b, out r))
            {
                center = (a + b) * 0.5f;
                r += (a - b).magnitude * 0.5f;
                return;
            }
            BoxCollider box = (BoxCollider)c;
            center = box.transform.TransformPoint(box.center);
            r = box.HalfExtents().magnitude;
        }

        // Distance from the first point along the ray where a sphere of the given radius touches c.
        static bool RayHit(Collider c, Vector3 o, Vector3 d, float radius, float max, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.up;
            Around(c, out Vector3 centre, out float reach);
            if (SegmentDistance(centre, o, o + d * max) > reach + radius) return false;
            if (c is BoxCollider box)
            {
                Transform tr = box.transform;
                Quaternion inv = Quaternion.Inverse(tr.rotation);
                Vector3 lo = inv * (o - tr.TransformPoint(box.center));
                Vector3 ld = inv * d;
                Vector3 h = box.HalfExtents() + Vector3.one * radius;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = 0;
                float sign = 1f;
                for (int i = 0; i < 3; i++)
                {
                    float oi = lo[i], di = ld[i], hi = h[i];
                    if (Mathf.Abs(di) < 1e-8f)
                    {
                        if (oi < -hi || oi > hi) return false;
                        continue;
                    }
                    float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                    float s = -1f;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                    if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                    tmax = Mathf.Min(tmax, t2);
                }
                if (tmin > tmax || tmax < 0f) return false;
                t = Mathf.Max(0f, tmin);
                if (t > max) return false;
                Vector3 n = Vector3.zero;
                n[axis] = sign;
                normal = tr.rotation * n;
                return true;
            }
            if (!c.Segment(out Vector3 a, out Vector3 b, out float r)) return false;
            r += radius;
            if (SegmentDistance(o, a, b) <= r)
            {
                t = 0f;
                normal = -d;
                return true;
            }
            // The distance from the ray to the segment is convex along the ray: find where it
            // is nearest, then the first point within reach before it.
            float lo2 = 0f, hi2 = max;
            for (int i = 0; i < 60; i++)
            {
                float m1 = lo2 + (hi2 - lo2) / 3f, m2 = hi2 - (hi2 - lo2) / 3f;
                if (SegmentDistance(o + d * m1, a, b) < SegmentDistance(o + d * m2, a, b)) hi2 = m2;
                else lo2 = m1;
            }
            float near = (lo2 + hi2) / 2f;
            if (SegmentDistance(o + d * near, a, b) > r) return false;
            float from = 0f, to = near;
            for (int i = 0; i < 40; i++)
            {
                float mid = (from + to) / 2f;
                if (SegmentDistance(o + d * mid, a, b) > r) from = mid;
                else to = mid;
            }
            t = to;
            Vector3 p = o + d * t;
            normal = (p - ClosestOnSegment(p, a, b)).normalized;
            return true;
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        static float SegmentDistance(Vector3 p, Vector3 a, Vector3 b) { return (p - ClosestOnSegment(p, a, b)).magnitude; }

        static float BoxDistance(BoxCollider box, Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(box.transform.rotation) * (p - box.transform.TransformPoint(box.center));
            Vector3 h = box.HalfExtents();
            Vector3 q = new Vector3(Mathf.Max(Mathf.Abs(l.x) - h.x, 0f), Mathf.Max(Mathf.Abs(l.y) - h.y, 0f), Mathf.Max(Mathf.Abs(l.z) - h.z, 0f));
            return q.magnitude;
        }

        // Gap between collider c and a segment (a, b) of radius r; 0 or less means they overlap.
        static float Distance(Collider c, Vector3 a, Vector3 b, float r)
        {
            if (c.Segment(out Vector3 ca, out Vector3 cb, out float cr))
            {
                float best = float.PositiveInfinity;
                for (int i = 0; i <= 16; i++)
                {
                    Vector3 p = Vector3.Lerp(a, b, i / 16f);
                    best = Mathf.Min(best, SegmentDistance(p, ca, cb));
                    Vector3 q = Vector3.Lerp(ca, cb, i / 16f);
                    best = Mathf.Min(best, SegmentDistance(q, a, b));
                }
                return best - cr - r;
            }
            BoxCollider box = (BoxCollider)c;
            if (a == b) return BoxDistance(box, a) - r;
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 24; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (BoxDistance(box, Vector3.Lerp(a, b, m1)) < BoxDistance(box, Vector3.Lerp(a, b, m2))) hi = m2;
                else lo = m1;
            }
            return BoxDistance(box, Vector3.Lerp(a, b, (lo + hi) / 2f)) - r;
        }

        static Vector3[] Corners(BoxCollider box)
        {
            Vector3 h = box.HalfExtents();
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                Vector3 l = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                corners[i] = box.transform.TransformPoint(box.center) + box.transform.rotation * l;
            }
            return corners;
        }

        static bool Overlap(Collider x, Collider y)
        {
            if (x.Segment(out Vector3 a, out Vector3 b, out float r)) return Distance(y, a, b, r) <= 0f;
            if (y.Segment(out a, out b, out r)) return Distance(x, a, b, r) <= 0f;
            // Two boxes: a corner or the centre of one inside the other.
            BoxCollider bx = (BoxCollider)x, by = (BoxCollider)y;
            foreach (Vector3 p in Corners(bx)) if (BoxDistance(by, p) <= 0f) return true;
            foreach (Vector3 p in Corners(by)) if (BoxDistance(bx, p) <= 0f) return true;
            return BoxDistance(by, bx.transform.TransformPoint(bx.center)) <= 0f;
        }

        // Lowest point of a body's collider, the one that rests on the ground.
        static Vector3 Lowest(Collider c)
        {
            if (c.Segment(out Vector3 a, out Vector3 b, out float r)) return (a.y < b.y ? a : b) + Vector3.down * r;
            Vector3 low = Vector3.one * float.PositiveInfinity;
            foreach (Vector3 p in Corners((BoxCollider)c)) if (p.y < low.y) low = p;
            return low;
        }

        // ---- the fixed step ----
        internal static void Step(float dt)
        {
            List<Collider> colliders = Colliders();
            foreach (GameObject go in Host.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb == null) continue;
                Integrate(rb, dt);
            }

            HashSet<long> now = new HashSet<long>();
            Vector3[] centres = new Vector3[colliders.Count];
            float[] reaches = new float[colliders.Count];
            for (int i = 0; i < colliders.Count; i++) Around(colliders[i], out centres[i], out reaches[i]);
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider x = colliders[i], y = colliders[j];
                    Rigidbody rx = x.attachedRigidbody, ry = y.attachedRigidbody;
                    if (rx == null && ry == null) continue;
                    if (rx == ry || ignored[x.gameObject.layer, y.gameObject.layer]) continue;
                    if ((centres[i] - centres[j]).magnitude > reaches[i] + reaches[j] || !Overlap(x, y)) continue;
                    long key = ((long)x.GetInstanceID() << 32) ^ (uint)y.GetInstanceID();
                    now.Add(key);
                    bool first = !touching.Contains(key);
                    if (x.isTrigger || y.isTrigger)
                    {
                        if (first)
                        {
                            // Only a pair's first overlap sends OnTriggerEnter. This stub never
                            // sends OnTriggerStay or OnTriggerExit, which Unity sends while the
                            // pair overlaps and after it parts.
                            Send(x, "OnTriggerEnter", y);
                            Send(y, "OnTriggerEnter", x);
                        }
                        continue;
                    }
                    Vector3 normal = Vector3.up;
                    Vector3 impulse = Vector3.zero;
                    // A kinematic body is pushed out of static colliders and gets collision
                    // messages here too. In Unity, a kinematic body and a static collider neither
                    // collide nor send collision messages.
                    if (ry == null) impulse = RestOn(rx, x, y, dt, out normal);
                    else if (rx == null) impulse = RestOn(ry, y, x, dt, out normal);
                    else impulse = (rx.velocity - ry.velocity) * (rx.mass * ry.mass / Mathf.Max(1e-6f, rx.mass + ry.mass));
                    // No OnCollisionExit is sent when a pair stops touching, unlike Unity.
                    string message = first ? "OnCollisionEnter" : "OnCollisionStay";
                    // Both sides get one contact at the lowest point of x, not the points where
                    // the colliders actually touch, as Unity reports.
                    Vector3 contact = Lowest(x);
                    SendCollision(x, message, y, impulse, normal, contact);
                    SendCollision(y, message, x, impulse, -normal, contact);
                }
            }
            touching = now;
        }

        static void Integrate(Rigidbody rb, float dt)
        {
            if (rb.isKinematic)
            {
                rb.force = rb.torque = Vector3.zero;
                return;
            }
            Transform t = rb.transform;
            Vector3 ground = Vector3.zero;
            // Wheels here have no suspension or tyre friction, unlike Unity's WheelCollider. Each
            // grounded wheel only pushes along the body's forward direction or brakes it, and the
            // body is then turned straight onto the normalised sum of the wheels' ground normals.
            foreach (WheelCollider w in rb.GetComponentsInChildren<WheelCollider>())
            {
                if (!w.enabled || !w.GetGroundHit(out WheelHit hit)) continue;
                ground += hit.normal;
                float r = Mathf.Max(0.01f, w.radius * w.Scale());
                Vector3 along = Vector3.ProjectOnPlane(t.forward, hit.normal).normalized;
                rb.force += along * (w.motorTorque / r);
                float speed = Vector3.Dot(rb.velocity, along);
                if (w.brakeTorque > 0f && Mathf.Abs(speed) > 0f)
                {
                    float stop = Mathf.Min(w.brakeTorque / r, rb.mass * Mathf.Abs(speed) / dt);
                    rb.force -= along * Mathf.Sign(speed) * stop;
                }
            }
            Vector3 accel = rb.force / Mathf.Max(1e-6f, rb.mass);
            if (rb.useGravity) accel += gravity;
            rb.velocity = (rb.velocity + accel * dt) / (1f + rb.drag * dt);
            // Torque is divided by mass, not by the inertia tensor Unity uses.
            rb.angularVelocity = (rb.angularVelocity + rb.torque / Mathf.Max(1e-6f, rb.mass) * dt) / (1f + rb.angularDrag * dt);
            rb.force = rb.torque = Vector3.zero;
            RigidbodyConstraints k = rb.constraints;
            for (int i = 0; i < 3; i++)
            {
                if (((int)k & (2 << i)) != 0) rb.velocity[i] = 0f;
                if (((int)k & (16 << i)) != 0) rb.angularVelocity[i] = 0f;
            }
            t.position += rb.velocity * dt;
            float angle = rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, rb.angularVelocity) * t.rotation;
            // Wheels on the ground hold the body: it stands on their ground and does not tip into it.
            if (ground != Vector3.zero)
            {
                ground.Normalize();
                t.rotation = Quaternion.FromToRotation(t.up, ground) * t.rotation;
                rb.angularVelocity = Vector3.Project(rb.angularVelocity, ground);
            }
        }

        // Moves a body up out of a static collider, by the deepest of its bottom points (five along a
        // sphere or capsule, a box's corners), and takes away its speed into the surface there. One
        // that stands more than a step above the body's bottom is a wall: the body goes back the way
        // it came this step, and loses its speed into the wall.
        static Vector3 RestOn(Rigidbody body, Collider own, Collider ground, float dt, out Vector3 normal)
        {
            normal = Vector3.up;
            List<Vector3> bottom = new List<Vector3>();
            if (own.Segment(out Vector3 a, out Vector3 b, out float r))
                for (int i = 0; i <= 4; i++) bottom.Add(Vector3.Lerp(a, b, i / 4f) + Vector3.down * r);
            else bottom.AddRange(Corners((BoxCollider)own));
            float lift = 0f;
            foreach (Vector3 low in bottom)
            {
                Vector3 top = low + Vector3.up * 1000f;
                if (!RayHit(ground, top, Vector3.down, 0f, 2000f, out float t, out Vector3 n)) continue;
                if ((top.y - t) - low.y >= lift)
                {
                    lift = (top.y - t) - low.y;
                    normal = n;
                }
            }
            Vector3 across = Vector3.ProjectOnPlane(body.velocity, Vector3.up);
            if (lift > 1f && across != Vector3.zero)
            {
                normal = -across.normalized;
                body.transform.position -= across * dt;
            }
            else if (lift > 0f) body.transform.position += Vector3.up * lift;
            float into = Vector3.Dot(body.velocity, normal);
            if (into >= 0f) return Vector3.zero;
            body.velocity -= normal * into;
            return normal * (-into * body.mass);
        }

        static void Send(Collider target, string message, Collider other)
        {
            foreach (GameObject go in Receivers(target))
                foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) Host.Call(m, message, other);
        }

        static void SendCollision(Collider target, string message, Collider other, Vector3 impulse, Vector3 normal, Vector3 point)
        {
            Collision c = new Collision
            {
                collider = other,
                impulse = impulse,
                contacts = new[] { new ContactPoint { point = point, normal = normal } }
            };
            foreach (GameObject go in Receivers(target))
                foreach (MonoBehaviour m in go.GetComponents<MonoBehaviour>()) Host.Call(m, message, c);
        }

        // The collider's own object, and its body's object when that is another one.
        static IEnumerable<GameObject> Receivers(Collider c)
        {
            yield return c.gameObject;
            Rigidbody rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != c.gameObject) yield return rb.gameObject;
        }
    }
}
