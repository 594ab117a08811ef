// Stand-in for Unity: RaycastHit, the result of Physics.Linecast.
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Collider m_Collider;

        /// <summary>The collider that was hit.</summary>
        public Collider collider { get => m_Collider; internal set => m_Collider = value; }
        /// <summary>The Rigidbody the hit collider is attached to, or null.</summary>
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        /// <summary>The Transform of the rigidbody or, without one, of the collider that was hit.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody body = m_Collider.attachedRigidbody;
                return body != null ? body.transform : m_Collider.transform;
            }
        }
        /// <summary>World point where the segment entered the collider.</summary>
        public Vector3 point { get; set; }
        /// <summary>Surface normal at the hit point.</summary>
        public Vector3 normal { get; set; }
        /// <summary>Distance from the start of the segment to the hit point.</summary>
        public float distance { get; set; }
    }
}
