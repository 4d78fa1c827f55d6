// Stand-in for UnityEngine's colliders and rigidbody: Collider, BoxCollider, SphereCollider,
// CapsuleCollider, WheelCollider (with WheelHit) and Rigidbody, holding their values; the plain
// stepping and queries are in Physics.cs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        // Every collider made, for the physics to go through without walking the whole scene.
        internal static readonly List<Collider> all = new List<Collider>();

        public Collider() { all.Add(this); }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal float Scale()
        {
            Vector3 s = transform.lossyScale;
            return Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }

        // Segment (a, b) with a radius, for spheres and capsules; boxes answer false.
        internal virtual bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = Vector3.zero;
            r = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 HalfExtents()
        {
            Vector3 s = transform.lossyScale;
            return new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(center);
            r = radius * Scale();
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override bool Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float half = Mathf.Max(0f, height * 0.5f - radius);
            a = transform.TransformPoint(center + axis * half);
            b = transform.TransformPoint(center - axis * half);
            // The radius scales by the largest of all three axes; Unity uses only the two axes
            // across the capsule's direction.
            r = radius * Scale();
            return true;
        }
    }

    public struct WheelHit
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider collider;
    }

    public class WheelCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float motorTorque;
        public float brakeTorque;

        /// <summary>Touches ground when a static non-trigger collider lies within the radius below the wheel.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            Vector3 c = transform.TransformPoint(center);
            // Casts straight down in world space, over the radius plus 0.01 only; Unity casts
            // along the wheel's own down axis and adds suspensionDistance.
            if (!Physics.CastStatic(c, Vector3.down, radius * Scale() + 0.01f, out RaycastHit rh)) return false;
            hit.point = rh.point;
            hit.normal = rh.normal;
            hit.collider = rh.collider;
            return true;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // The transform's rotation is returned as is; Unity's pose also reflects steer angle,
            // wheel spin and suspension travel.
            pos = transform.TransformPoint(center);
            quat = transform.rotation;
        }
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        internal Vector3 force, torque;

        public void AddForce(Vector3 f) { force += f; }

        public void AddTorque(Vector3 t) { torque += t; }
    }
}
