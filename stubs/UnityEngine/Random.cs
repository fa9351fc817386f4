// Stand-in for the Unity engine: random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random m_random = new System.Random();

        // A float between 0 and 1, both included.
        public static float value
        {
            get { return (float)(m_random.Next(0, 16777217) / 16777216.0); }
        }

        // Both ends may be returned.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min is included, max is not; returns min when the range is empty.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return m_random.Next(min, max);
        }
    }
}
