// Stand-in for the MovementEffects Timing add-on: coroutines of IEnumerator<float> that belong
// to no object. A coroutine yields the game time to resume at; Host ticks them once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MovementEffects
{
    public enum Segment
    {
        Update
    }

    public static class Timing
    {
        private sealed class Routine
        {
            public IEnumerator<float> steps;
            public string tag;
            public double resumeAt;
            public int lastStepFrame;
            public bool killed;
        }

        private static readonly List<Routine> routines = new List<Routine>();

        public static void RunCoroutine(IEnumerator<float> coroutine)
        {
            RunCoroutine(coroutine, Segment.Update, null);
        }

        public static void RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            RunCoroutine(coroutine, segment, null);
        }

        public static void RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            RunCoroutine(coroutine, Segment.Update, tag);
        }

        /// <summary>Runs the first step at once, the rest on later frames.</summary>
        public static void RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            // The segment argument is ignored in this stub. Every coroutine is ticked once a frame
            // by Host.Frame, after the scripts' Update calls, whatever segment was asked for.
            var routine = new Routine { steps = coroutine, tag = tag };
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>The game time at which a coroutine that yields it goes on.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            return (float)(Host.now + waitTime);
        }

        public static void KillCoroutines()
        {
            foreach (Routine r in routines)
            {
                r.killed = true;
            }
            routines.Clear();
        }

        public static void KillCoroutines(string tag)
        {
            foreach (Routine r in routines.Where(r => r.tag == tag))
            {
                r.killed = true;
            }
            routines.RemoveAll(r => r.killed);
        }

        internal static void Tick()
        {
            foreach (Routine r in routines.ToList())
            {
                if (!r.killed && r.lastStepFrame != Host.frame && r.resumeAt <= Host.now + 1e-4)
                {
                    Step(r);
                }
            }
        }

        private static void Step(Routine r)
        {
            r.lastStepFrame = Host.frame;
            bool more;
            try
            {
                more = r.steps.MoveNext();
            }
            catch (Exception e)
            {
                Host.Report(e);
                more = false;
            }
            if (more)
            {
                r.resumeAt = r.steps.Current;
            }
            else
            {
                r.killed = true;
                routines.Remove(r);
            }
        }
    }
}
