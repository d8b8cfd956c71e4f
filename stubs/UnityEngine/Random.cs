// Part of the plain stand-in for the Unity engine (not the engine itself).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // A whole number from min up to but not including max; min when max equals min.
        public static int Range(int min, int max)
        {
            if (max == min)
            {
                return min;
            }
            if (max < min)
            {
                int t = min;
                min = max;
                max = t;
            }
            return min + rng.Next(max - min);
        }

        // A number from min to max, both included.
        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }
    }
}
