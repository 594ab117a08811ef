// Stand-in for Unity: SphereCollider, a sphere sized by the largest axis of lossyScale.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        /// <summary>Radius in the object's local space.</summary>
        public float radius = 0.5f;
        /// <summary>Centre in the object's local space.</summary>
        public Vector3 center;

        internal override void GetWorldSphere(out Vector3 worldCenter, out float worldRadius)
        {
            Transform t = transform;
            Vector3 scale = t.lossyScale;
            worldCenter = center.x == 0f && center.y == 0f && center.z == 0f
                ? t.position
                : t.position + t.rotation * Vector3.Scale(center, scale);
            worldRadius = radius * MaxAbs(scale);
        }

        internal override void GetSphereAt(Vector3 position, Quaternion rotation, out Vector3 worldCenter, out float worldRadius)
        {
            Vector3 scale = transform.lossyScale;
            worldCenter = position + rotation * Vector3.Scale(center, scale);
            worldRadius = radius * MaxAbs(scale);
        }

        private static float MaxAbs(Vector3 v)
        {
            return Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z)));
        }
    }
}
