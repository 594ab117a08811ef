// Stand-in for Unity: the ForceMode enum (how Rigidbody.AddForce/AddTorque apply their vector).
namespace UnityEngine
{
    public enum ForceMode
    {
        /// <summary>A continuous force, using the body's mass, over one fixed step.</summary>
        Force = 0,
        /// <summary>A continuous acceleration, ignoring mass, over one fixed step.</summary>
        Acceleration = 5,
        /// <summary>An instant kick, using the body's mass.</summary>
        Impulse = 1,
        /// <summary>An instant change of velocity, ignoring mass.</summary>
        VelocityChange = 2,
    }
}
