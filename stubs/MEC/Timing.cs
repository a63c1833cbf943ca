// Stand-in for MEC (More Effective Coroutines) Timing and CoroutineHandle: float-yielding coroutines stepped once a frame by the engine.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    /// <summary>
    /// Names one coroutine started by <see cref="Timing.RunCoroutine(IEnumerator{float})"/>. The default
    /// value names nothing and is never running. Ids are never reused, so an old handle stays finished.
    /// </summary>
    public struct CoroutineHandle : IEquatable<CoroutineHandle>
    {
        private readonly int _id;

        internal CoroutineHandle(int id)
        {
            _id = id;
        }

        internal int Id => _id;

        /// <summary>True when the handle names a coroutine (running or not).</summary>
        public bool IsValid => _id != 0;

        /// <summary>True while the coroutine has not ended, failed or been killed.</summary>
        public bool IsRunning => Timing.IsAlive(_id);

        public bool Equals(CoroutineHandle other) => _id == other._id;
        public override bool Equals(object obj) => obj is CoroutineHandle other && other._id == _id;
        public override int GetHashCode() => _id;
        public static bool operator ==(CoroutineHandle a, CoroutineHandle b) => a._id == b._id;
        public static bool operator !=(CoroutineHandle a, CoroutineHandle b) => a._id != b._id;
        public override string ToString() => "CoroutineHandle(" + _id + ")";
    }

    /// <summary>
    /// Runs <c>IEnumerator&lt;float&gt;</c> coroutines. RunCoroutine runs the first step at once; later steps
    /// run from <see cref="Step"/>, which the engine's frame step calls after Update and LateUpdate.
    /// A yielded value is a time: one at or before the current time (e.g. 0) resumes next frame, a later
    /// one (from WaitForSeconds) resumes on the first step whose LocalTime reaches it.
    /// WaitUntilDone yields a sentinel (NaN) and resumes once the awaited coroutine is no longer running:
    /// in the same step if it already is not, else in the frame step in which it ends. Each coroutine is
    /// advanced at most once per Step; a waiter's later yields inside that advance wait for later frames.
    /// </summary>
    public static class Timing
    {
        private sealed class Routine
        {
            public int Id;
            public IEnumerator<float> Body;
            public string Tag;
            public float ResumeAt;     // time to resume at (when WaitFor == 0)
            public int YieldFrame;     // frame of the last yield: never resumed again within it
            public int WaitFor;        // id of the awaited coroutine, 0 when none
            public bool Dead;
            public bool Running;       // inside its own MoveNext
            public int LastStep;       // stepCounter value of the last Step that advanced it
        }

        // Slack for float drift of Time.time, far below one frame.
        private const float TimeEpsilon = 1e-4f;

        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<int, Routine> live = new Dictionary<int, Routine>();
        private static int nextId;
        private static int stepCounter;
        // The handle noted by the last WaitUntilDone call; taken when a step yields the sentinel.
        private static int pendingWait;
        private static bool pendingSet;

        /// <summary>Current coroutine time: UnityEngine.Time.time.</summary>
        public static float LocalTime => Time.time;

        /// <summary>UnityEngine.Time.deltaTime.</summary>
        public static float DeltaTime => Time.deltaTime;

        /// <summary>Yield this to resume on the next frame.</summary>
        public static float WaitForOneFrame => float.NegativeInfinity;

        /// <summary>Starts a coroutine; its first step runs before this returns.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            return RunCoroutine(coroutine, null);
        }

        /// <summary>Starts a coroutine with a tag (for KillCoroutines(tag)); its first step runs at once.</summary>
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag)
        {
            if (coroutine == null) return default(CoroutineHandle);
            var r = new Routine { Id = ++nextId, Body = coroutine, Tag = tag };
            routines.Add(r);
            live[r.Id] = r;
            var handle = new CoroutineHandle(r.Id);
            Advance(r);
            return handle;
        }

        /// <summary>Returns LocalTime + seconds, to be yielded.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return LocalTime + waitTime;
        }

        /// <summary>
        /// Notes the handle and returns the wait sentinel, to be yielded: the yielding coroutine resumes
        /// when the handle is no longer running (at once, in the same step, if it already is not).
        /// Calling it without yielding the result has no effect.
        /// </summary>
        public static float WaitUntilDone(CoroutineHandle otherCoroutine)
        {
            pendingWait = otherCoroutine.Id;
            pendingSet = true;
            return float.NaN;
        }

        /// <summary>Kills every coroutine; returns how many were killed.</summary>
        public static int KillCoroutines()
        {
            var all = routines.ToArray();
            foreach (var r in all) Kill(r);
            return all.Length;
        }

        /// <summary>Kills every coroutine started with this tag; returns how many were killed.</summary>
        public static int KillCoroutines(string tag)
        {
            if (tag == null) return 0;
            int n = 0;
            foreach (var r in routines.ToArray())
            {
                if (r.Tag == tag)
                {
                    Kill(r);
                    n++;
                }
            }
            return n;
        }

        /// <summary>Kills the coroutine the handle names; returns 1 if it was running, else 0.</summary>
        public static int KillCoroutines(CoroutineHandle handle)
        {
            Routine r;
            if (!live.TryGetValue(handle.Id, out r)) return 0;
            Kill(r);
            return 1;
        }

        internal static bool IsAlive(int id)
        {
            return id != 0 && live.ContainsKey(id);
        }

        /// <summary>
        /// One frame of coroutine steps, called by the engine's frame step. Coroutines started during
        /// this call have already run their first step and are not stepped again in it. Then the
        /// VideoPlayer stand-in's due events are delivered (it has no Update of its own).
        /// </summary>
        internal static void Step()
        {
            StepRoutines();
            UnityEngine.Video.VideoPlayer.StepAll();
        }

        private static void StepRoutines()
        {
            if (routines.Count == 0) return;
            stepCounter++;
            var snapshot = routines.ToArray();
            float now = LocalTime;
            int frame = Time.frameCount;
            foreach (var r in snapshot)
            {
                if (r.Dead || r.Running) continue;
                if (r.WaitFor != 0)
                {
                    if (live.ContainsKey(r.WaitFor)) continue;
                    r.WaitFor = 0;
                }
                else
                {
                    if (frame == r.YieldFrame) continue;
                    if (now + TimeEpsilon < r.ResumeAt) continue;
                }
                Advance(r);
            }

            // A waiter placed before the coroutine it awaits resumes in the same step that one ends in.
            bool progress = true;
            while (progress)
            {
                progress = false;
                foreach (var r in snapshot)
                {
                    if (r.Dead || r.Running || r.WaitFor == 0 || r.LastStep == stepCounter) continue;
                    if (live.ContainsKey(r.WaitFor)) continue;
                    r.WaitFor = 0;
                    Advance(r);
                    progress = true;
                }
            }
        }

        /// <summary>Forgets every coroutine (Engine.Reset calls this). Old handles stay not running.</summary>
        internal static void ResetStatics()
        {
            foreach (var r in routines) r.Dead = true;
            routines.Clear();
            live.Clear();
            pendingWait = 0;
            pendingSet = false;
            UnityEngine.Video.VideoPlayer.ResetStatics();
        }

        // Runs steps of r until it yields something that makes it wait, ends, fails or is killed.
        private static void Advance(Routine r)
        {
            r.LastStep = stepCounter;
            while (true)
            {
                if (r.Dead) return;
                pendingSet = false;
                bool more;
                r.Running = true;
                try
                {
                    more = r.Body.MoveNext();
                }
                catch (Exception e)
                {
                    r.Running = false;
                    Finish(r, false);
                    Engine.LogException(e);
                    return;
                }
                r.Running = false;
                if (r.Dead)
                {
                    // Killed during its own step.
                    DisposeBody(r);
                    return;
                }
                if (!more)
                {
                    Finish(r, false);
                    return;
                }

                float v = r.Body.Current;
                if (float.IsNaN(v))
                {
                    int awaited = pendingSet ? pendingWait : 0;
                    pendingSet = false;
                    if (awaited == 0)
                    {
                        // A bare sentinel with nothing noted: treat as one frame.
                        r.WaitFor = 0;
                        r.ResumeAt = float.NegativeInfinity;
                        r.YieldFrame = Time.frameCount;
                        return;
                    }
                    if (awaited == r.Id || !live.ContainsKey(awaited)) continue; // already done: go on now
                    r.WaitFor = awaited;
                    return;
                }

                r.WaitFor = 0;
                r.ResumeAt = v;
                r.YieldFrame = Time.frameCount;
                return;
            }
        }

        private static void Kill(Routine r)
        {
            if (r.Dead) return;
            Finish(r, !r.Running);
        }

        private static void Finish(Routine r, bool dispose)
        {
            r.Dead = true;
            live.Remove(r.Id);
            routines.Remove(r);
            if (dispose) DisposeBody(r);
        }

        private static void DisposeBody(Routine r)
        {
            try
            {
                r.Body.Dispose();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }
    }
}
