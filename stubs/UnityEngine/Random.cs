// Stand-in of Unity's Random (UnityEngine), written for this project's scripts; not Unity's code.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_rng = new System.Random();

        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)s_rng.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_rng.Next(minInclusive, maxExclusive);
        }
    }
}
