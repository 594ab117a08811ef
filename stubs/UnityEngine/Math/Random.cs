// Stand-in for Unity: Random, the engine's seedable random numbers (one generator, replaced by InitState).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// The seed feeds System.Random, so a given InitState seed repeats this stub's own sequence
        /// but yields different numbers from the sequence Unity's generator produces for the same
        /// seed.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        // Uniform in [0, 1], both ends included as in Unity.
        public static float value => rng.Next(0, 16777217) / 16777216f;

        public static float Range(float minInclusive, float maxInclusive)
        {
            if (minInclusive > maxInclusive) (minInclusive, maxInclusive) = (maxInclusive, minInclusive);
            float result = minInclusive + (maxInclusive - minInclusive) * value;
            return MathF.Min(MathF.Max(result, minInclusive), maxInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive > maxExclusive) (minInclusive, maxExclusive) = (maxExclusive, minInclusive);
            return rng.Next(minInclusive, maxExclusive);
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float phi = Range(0f, 2f * MathF.PI);
                float r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
                return new Vector3(r * MathF.Cos(phi), r * MathF.Sin(phi), z);
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);

        public static Vector2 insideUnitCircle
        {
            get
            {
                float phi = Range(0f, 2f * MathF.PI);
                float r = MathF.Sqrt(value);
                return new Vector2(r * MathF.Cos(phi), r * MathF.Sin(phi));
            }
        }

        // Uniformly distributed rotation.
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = Range(0f, 2f * MathF.PI), u3 = Range(0f, 2f * MathF.PI);
                float a = MathF.Sqrt(1f - u1), b = MathF.Sqrt(u1);
                return Quaternion.Normalize(new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3)));
            }
        }

        public static Quaternion rotationUniform => rotation;
    }
}
