// Stand-in of Unity's Random (UnityEngine), written for this project's scripts; not Unity's code.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random s_rng = new System.Random();

        public static void InitState(int seed)
        {
            s_rng = new System.Random(seed);
        }

        public static float value => (float)s_rng.NextDouble();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)s_rng.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_rng.Next(minInclusive, maxExclusive);
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }
    }
}
