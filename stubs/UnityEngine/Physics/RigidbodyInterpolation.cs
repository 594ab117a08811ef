// Stand-in for Unity: the RigidbodyInterpolation enum (kept as a setting; nothing is drawn).
namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2,
    }
}
