// Stand-in for Unity: ParticleSystem, ParticleSystemForceField, TrailRenderer and TextMesh, state only.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class ParticleSystemForceField : Component { }

    public sealed class TrailRenderer : Component
    {
        public float time = 5f;
        /// <summary>
        /// Does nothing here, while Unity's Clear removes all points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }
}
