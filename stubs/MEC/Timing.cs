// Stand-in for MEC (More Effective Coroutines) Timing and CoroutineHandle: float-yielding coroutines stepped once a frame by the engine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal readonly int Id; // 0 names nothing; ids are never reused
        internal CoroutineHandle(int id) { Id = id; }
    }

    // RunCoroutine runs the first step at once, Step (the engine's frame step) the later ones. A yielded time
    // resumes on the first later frame that reaches it (0: the next frame). WaitUntilDone notes the handle and
    // gives NaN: yielded, it resumes once that coroutine is over (at once if it already is, else in the step it
    // ends in); not yielded, it does nothing.
    public static class Timing
    {
        sealed class Routine
        {
            public int Id, YieldFrame, WaitFor, LastStep;
            public IEnumerator<float> Body;
            public string Tag;
            public float ResumeAt;
            public bool Dead, Running;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int nextId, stepCounter, pendingWait;

        static bool Alive(int id) => routines.Exists(r => r.Id == id);

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag = null)
        {
            var r = new Routine { Id = ++nextId, Body = coroutine, Tag = tag };
            routines.Add(r);
            Advance(r);
            return new CoroutineHandle(r.Id);
        }

        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;

        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            pendingWait = otherCoroutine.Id;
            return float.NaN;
        }

        public static void KillCoroutines(string tag) => Kill(r => r.Tag == tag);
        public static void KillCoroutines(CoroutineHandle handle) => Kill(r => r.Id == handle.Id);

        static void Kill(Predicate<Routine> which)
        {
            foreach (var r in routines.ToArray()) if (!r.Dead && which(r)) Finish(r, !r.Running);
        }

        internal static void Step()
        {
            stepCounter++;
            var snapshot = routines.ToArray();
            foreach (var r in snapshot)
                if (!r.Dead && (r.WaitFor != 0 ? !Alive(r.WaitFor) : Time.frameCount != r.YieldFrame && Time.time + 1e-4f >= r.ResumeAt))
                    Advance(r);
            // A waiter placed before the coroutine it awaits resumes in the step that one ends in.
            for (bool again = true; again;)
            {
                again = false;
                foreach (var r in snapshot)
                    if (!r.Dead && r.WaitFor != 0 && r.LastStep != stepCounter && !Alive(r.WaitFor)) { Advance(r); again = true; }
            }
        }

        internal static void ResetStatics()
        {
            foreach (var r in routines) r.Dead = true;
            routines.Clear();
            pendingWait = 0;
        }

        // Runs steps of r until it waits, ends, fails or is killed.
        static void Advance(Routine r)
        {
            r.LastStep = stepCounter;
            r.WaitFor = 0;
            while (!r.Dead)
            {
                pendingWait = 0;
                bool more;
                r.Running = true;
                try { more = r.Body.MoveNext(); }
                catch (Exception e) { r.Running = false; Finish(r, false); Engine.LogException(e); return; }
                r.Running = false;
                if (r.Dead) { Dispose(r); return; } // killed during its own step
                if (!more) { Finish(r, false); return; }
                float v = r.Body.Current;
                int awaited = float.IsNaN(v) ? pendingWait : 0;
                if (awaited != 0 && (awaited == r.Id || !Alive(awaited))) continue; // already over: go on now
                r.WaitFor = awaited;
                r.ResumeAt = float.IsNaN(v) ? float.NegativeInfinity : v;
                r.YieldFrame = Time.frameCount;
                return;
            }
        }

        static void Finish(Routine r, bool dispose)
        {
            r.Dead = true;
            routines.Remove(r);
            if (dispose) Dispose(r);
        }

        static void Dispose(Routine r)
        {
            try { r.Body.Dispose(); }
            catch (Exception e) { Engine.LogException(e); }
        }
    }
}
