// Stand-in for UnityEngine.Random: a seedable xorshift128 generator behind Unity's static API.
namespace UnityEngine
{
    public static class Random
    {
        private static uint s0, s1, s2, s3;

        static Random()
        {
            InitState(new System.Random().Next());
        }

        // Restarts the sequence: the same seed always gives the same numbers.
        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // A float in [0, 1], both ends included.
        public static float value { get { return (NextUInt() & 0x7FFFFFu) / 8388607f; } }

        // A float between min and max, both included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // An int in [min, max); when min > max, one in (max, min]; min itself when they are equal.
        public static int Range(int minInclusive, int maxExclusive)
        {
            long span = (long)maxExclusive - minInclusive;
            if (span == 0) return minInclusive;
            long step = NextUInt() % System.Math.Abs(span);
            return (int)(span > 0 ? minInclusive + step : minInclusive - step);
        }

        // A rotation drawn uniformly from all rotations.
        public static Quaternion rotation
        {
            get
            {
                double u1 = NextUInt() / 4294967296.0;
                double a = NextUInt() / 4294967296.0 * 2.0 * System.Math.PI;
                double b = NextUInt() / 4294967296.0 * 2.0 * System.Math.PI;
                double p = System.Math.Sqrt(1.0 - u1), q = System.Math.Sqrt(u1);
                return new Quaternion((float)(p * System.Math.Sin(a)), (float)(p * System.Math.Cos(a)),
                    (float)(q * System.Math.Sin(b)), (float)(q * System.Math.Cos(b)));
            }
        }
    }
}
