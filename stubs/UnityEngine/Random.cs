// Stand-in for UnityEngine.Random (the Unity engine is not available here): one System.Random;
// the int Range excludes the maximum, the float Range includes it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return rng.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            float t = (float)(rng.Next(0, 16777217) / 16777216.0);
            return min + (max - min) * t;
        }

        public static float value
        {
            get { return Range(0f, 1f); }
        }
    }
}
