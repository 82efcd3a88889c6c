// Stand-in for the Unity engine (UnityEngine): physics types that hold their values; nothing is simulated.
using System;

namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
    }

    public sealed class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled = true;
        public PhysicMaterial material;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world axis-aligned box around the collider's eight corners.
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
                    Vector3 p = transform.TransformPoint(corner);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public sealed class WheelCollider : Collider
    {
        public float suspensionDistance = 0.3f;
        public float steerAngle;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
        public Vector3 relativeVelocity;
    }

    public struct Ray
    {
        /// <summary>
        /// Both arguments are dropped here, whereas Unity's Ray keeps the origin and a normalized
        /// direction.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { }
    }

    public struct RaycastHit
    {
        public Vector3 normal;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Always reports no hit and leaves hitInfo at its default, where Unity casts against the
        /// scene's colliders.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }
}
