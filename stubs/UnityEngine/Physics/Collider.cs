// Stand-in for Unity: Collider, the base of the physics shapes (only SphereCollider is used).
namespace UnityEngine
{
    public class Collider : Component
    {
        /// <summary>Whether the collider takes part in contacts and queries (its own flag, as in Unity).</summary>
        public bool enabled = true;
        /// <summary>A trigger reports overlaps (OnTriggerEnter/Exit) and is never pushed apart.</summary>
        public bool isTrigger;

        public Collider()
        {
            Physics.Register(this);
        }

        /// <summary>The nearest live Rigidbody on this object or one of its parents, else null.</summary>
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

        /// <summary>World-space bounding box of the collider.</summary>
        public Bounds bounds
        {
            get
            {
                GetWorldSphere(out Vector3 center, out float radius);
                return new Bounds(center, new Vector3(radius * 2f, radius * 2f, radius * 2f));
            }
        }

        /// <summary>The point of the collider nearest to <paramref name="position"/>; a point inside returns itself.</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            GetWorldSphere(out Vector3 center, out float radius);
            Vector3 offset = position - center;
            float sqr = offset.sqrMagnitude;
            if (sqr <= radius * radius) return position;
            return center + offset * (radius / Mathf.Sqrt(sqr));
        }

        /// <summary>The collider's shape in world space as a sphere (a plain Collider is a point).</summary>
        internal virtual void GetWorldSphere(out Vector3 center, out float radius)
        {
            center = transform.position;
            radius = 0f;
        }

        /// <summary>The shape as it would be with its transform at <paramref name="position"/>/<paramref name="rotation"/>.</summary>
        internal virtual void GetSphereAt(Vector3 position, Quaternion rotation, out Vector3 center, out float radius)
        {
            center = position;
            radius = 0f;
        }
    }
}
