// Stand-in for Unity's UnityEngine.Random: seeded pseudo-random numbers with Unity's Range semantics (seed 0 at the start, so runs repeat).
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        private static System.Random s_Rng = new System.Random(0);
        private static int s_Seed;

        public static int seed
        {
            get { return s_Seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            s_Seed = seed;
            s_Rng = new System.Random(seed);
        }

        // [0, 1] inclusive, as Unity
        public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

        // float: min and max inclusive
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // int: min inclusive, max exclusive; min when equal; (max, min] when reversed
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(s_Rng.NextDouble() * ((long)max - min)));
            return (int)(min - (long)(s_Rng.NextDouble() * ((long)min - max)));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, Mathf.PI * 2f);
                float r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, Mathf.PI * 2f);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

        /// <summary>
        /// Draws three Euler angles each in [0, 360], so the rotations are not spread evenly over
        /// all orientations as Unity's are.
        /// </summary>
        public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }

        /// <summary>
        /// Draws red, green and blue each in [0, 1] with alpha 1, whereas Unity draws hue,
        /// saturation and value and converts them to RGB.
        /// </summary>
        public static Color ColorHSV() { return new Color(value, value, value, 1f); }
    }
}
