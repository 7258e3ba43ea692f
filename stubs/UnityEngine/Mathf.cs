// Stand-in for UnityEngine.Mathf and UnityEngine.Random: float maths, 2D Perlin noise, and random numbers
// (Range: int max exclusive, float max inclusive; value in 0..1 inclusive).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        // Gradient noise on the integer lattice, smooth between lattice points, about 0..1 (0.5 on the
        // lattice points themselves).
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor(x);
            double fy = Math.Floor(y);
            int xi = (int)((long)fx & 255);
            int yi = (int)((long)fy & 255);
            double dx = x - fx;
            double dy = y - fy;
            double u = Fade(dx);
            double v = Fade(dy);
            int aa = Perm(Perm(xi) + yi);
            int ab = Perm(Perm(xi) + yi + 1);
            int ba = Perm(Perm(xi + 1) + yi);
            int bb = Perm(Perm(xi + 1) + yi + 1);
            double x1 = Blend(Grad(aa, dx, dy), Grad(ba, dx - 1, dy), u);
            double x2 = Blend(Grad(ab, dx, dy - 1), Grad(bb, dx - 1, dy - 1), u);
            double n = Blend(x1, x2, v);
            return (float)((n + 1.0) * 0.5);
        }

        private static int[] perm;

        private static int Perm(int i)
        {
            if (perm == null)
            {
                // a fixed shuffle of 0..255, so the noise field is the same on every run
                int[] p = new int[256];
                for (int k = 0; k < 256; k++)
                    p[k] = k;
                System.Random r = new System.Random(1985);
                for (int k = 255; k > 0; k--)
                {
                    int j = r.Next(k + 1);
                    int t = p[k];
                    p[k] = p[j];
                    p[j] = t;
                }
                perm = p;
            }
            return perm[i & 255];
        }

        private static double Fade(double t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static double Blend(double a, double b, double t)
        {
            return a + (b - a) * t;
        }

        private static double Grad(int hash, double x, double y)
        {
            switch (hash & 7)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        // 0..1, both ends included
        public static float value
        {
            get { return rng.Next(0, 16777217) / 16777216f; }
        }

        // min..max, both ends included
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min..max-1; min when the range is empty
        public static int Range(int min, int max)
        {
            if (max > min)
                return min + rng.Next(max - min);
            if (max < min)
                return min - rng.Next(min - max);
            return min;
        }
    }
}
