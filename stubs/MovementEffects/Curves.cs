// Stand-in helper shared by the movement and LeanTween stand-ins: the bounce and elastic curves.
using System;

namespace MovementEffects
{
    internal static class Curves
    {
        public static float BounceOut(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        public static float ElasticOut(float t)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
        }
    }
}
