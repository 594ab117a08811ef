// Stand-in for Unity: ContactPoint, one point of contact of a Collision.
namespace UnityEngine
{
    public struct ContactPoint
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Separation;
        private Collider m_ThisCollider;
        private Collider m_OtherCollider;

        internal ContactPoint(Vector3 point, Vector3 normal, float separation, Collider thisCollider, Collider otherCollider)
        {
            m_Point = point;
            m_Normal = normal;
            m_Separation = separation;
            m_ThisCollider = thisCollider;
            m_OtherCollider = otherCollider;
        }

        /// <summary>The point of contact, on the surface between the two colliders.</summary>
        public Vector3 point => m_Point;
        /// <summary>Normal of the contact, pointing from the other collider toward this one.</summary>
        public Vector3 normal => m_Normal;
        /// <summary>Distance between the colliders at this point; negative while they penetrate.</summary>
        public float separation => m_Separation;
        /// <summary>The receiver's collider.</summary>
        public Collider thisCollider => m_ThisCollider;
        /// <summary>The collider on the other side.</summary>
        public Collider otherCollider => m_OtherCollider;
    }
}
