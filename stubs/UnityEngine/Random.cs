// Stand-in for Unity's Random: a seedable generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>minInclusive..maxExclusive; min when the range is empty.</summary>
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? (int)(minInclusive + rng.NextInt64((long)maxExclusive - minInclusive))
            : maxExclusive < minInclusive ? (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive)) : minInclusive;
        /// <summary>
        /// NextDouble stays below 1, so unlike Unity's inclusive range, maxInclusive can appear
        /// only through float rounding.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = rng.NextDouble() * 2 * Math.PI, r = Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)));
            }
        }
    }
}
