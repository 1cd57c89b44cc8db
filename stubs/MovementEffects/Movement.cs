// Stand-in for the MovementEffects movement add-on: an Effect moves a value of an object from a
// start to an end over its duration (both read once, when the effect starts); a Sequence runs effects
// in order while its ContinueIf holds. Values are floats, Vector3s or Colors. Runs on Timing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    public class Effect<T, U>
    {
        public float Duration;
        public Func<T, U, U> RetrieveStart;
        public Func<T, U> RetrieveEnd;
        public Action<T, U> OnUpdate;
        public Action<T> OnDone;
        public Func<float, float> CalculatePercentDone;
    }

    public class Sequence<T, U>
    {
        public Effect<T, U>[] Effects;
        public T Reference;
        public Func<T, bool> ContinueIf;
        public Action<T> OnComplete;
    }

    public static class Movement
    {
        public static void Run<T, U>(T reference, Effect<T, U> effect)
        {
            Run(reference, new Sequence<T, U> { Effects = new[] { effect } }, null);
        }

        public static void Run<T, U>(T reference, Sequence<T, U> sequence)
        {
            Run(reference, sequence, null);
        }

        public static void Run<T, U>(T reference, Sequence<T, U> sequence, string tag)
        {
            Timing.RunCoroutine(Play(reference, sequence), Segment.Update, tag);
        }

        private static IEnumerator<float> Play<T, U>(T reference, Sequence<T, U> sequence)
        {
            object owner = sequence.Reference;
            T checkedObject = owner == null ? reference : sequence.Reference;
            U last = default;
            foreach (Effect<T, U> effect in sequence.Effects)
            {
                U start = effect.RetrieveStart(reference, last);
                U end = effect.RetrieveEnd(reference);
                float elapsed = 0f;
                float percent = 0f;
                while (percent < 1f)
                {
                    yield return 0f;
                    if (sequence.ContinueIf != null && !sequence.ContinueIf(checkedObject))
                    {
                        yield break;
                    }
                    elapsed += Time.deltaTime;
                    percent = Progress(elapsed, effect.Duration);
                    float eased = effect.CalculatePercentDone == null ? percent : effect.CalculatePercentDone(percent);
                    last = Lerp(start, end, eased);
                    effect.OnUpdate(reference, last);
                }
                effect.OnDone?.Invoke(reference);
            }
            sequence.OnComplete?.Invoke(reference);
        }

        /// <summary>The share of the duration gone, 1 once it is within rounding of the end.</summary>
        internal static float Progress(float elapsed, float duration)
        {
            return duration > 0f && elapsed < duration - 1e-4f ? elapsed / duration : 1f;
        }

        private static U Lerp<U>(U from, U to, float t)
        {
            switch (from)
            {
                case float a:
                    return (U)(object)Mathf.LerpUnclamped(a, (float)(object)to, t);
                case Vector3 a:
                    return (U)(object)Vector3.LerpUnclamped(a, (Vector3)(object)to, t);
                case Color a:
                    return (U)(object)Color.LerpUnclamped(a, (Color)(object)to, t);
                default:
                    throw new NotSupportedException("No movement for values of " + typeof(U));
            }
        }
    }

    public static class Extensions
    {
        public static void Run<T, U>(this T reference, Sequence<T, U> sequence)
        {
            Movement.Run(reference, sequence, null);
        }

        /// <summary>Maps the share of time gone (0 to 1) to the share of the way moved.</summary>
        public static class Easing
        {
            public static float Pow2Out(float t) => 1f - Mathf.Pow(1f - t, 2f);
            public static float Pow3Out(float t) => 1f - Mathf.Pow(1f - t, 3f);
            public static float Pow4Out(float t) => 1f - Mathf.Pow(1f - t, 4f);
            public static float Pow5Out(float t) => 1f - Mathf.Pow(1f - t, 5f);
            public static float Pow4In(float t) => Mathf.Pow(t, 4f);
            public static float SineIn(float t) => 1f - (float)Math.Cos(t * Math.PI / 2);
            public static float SineOut(float t) => (float)Math.Sin(t * Math.PI / 2);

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
}
