// Stand-in for Unity: Collision, the argument of OnCollisionEnter, seen from the receiver's side.
namespace UnityEngine
{
    public class Collision
    {
        private readonly ContactPoint[] m_Contacts;

        internal Collision(Collider otherCollider, Rigidbody otherRigidbody, ContactPoint[] contacts,
            Vector3 impulse, Vector3 relativeVelocity)
        {
            collider = otherCollider;
            rigidbody = otherRigidbody;
            m_Contacts = contacts ?? new ContactPoint[0];
            this.impulse = impulse;
            this.relativeVelocity = relativeVelocity;
        }

        /// <summary>The Rigidbody that was hit, or null when the other collider has none.</summary>
        public Rigidbody rigidbody { get; }
        /// <summary>The collider that was hit.</summary>
        public Collider collider { get; }
        /// <summary>The object that was hit: the other rigidbody's object, else the other collider's.</summary>
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : (collider != null ? collider.gameObject : null);
        /// <summary>The Transform of the object that was hit.</summary>
        public Transform transform => rigidbody != null ? rigidbody.transform : (collider != null ? collider.transform : null);
        /// <summary>The contact points (a fresh copy on every read, as in Unity).</summary>
        public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
        public ContactPoint GetContact(int index) => m_Contacts[index];
        /// <summary>The impulse applied to the receiver to resolve the contact.</summary>
        public Vector3 impulse { get; }
        /// <summary>The velocity of the receiver relative to the other body when they met.</summary>
        public Vector3 relativeVelocity { get; }
    }
}
