using System;
using System.Collections.Generic;

using MEC;

using UnityEngine;

namespace Game.Common
{
    /// <summary>
    /// Game timer counting down once a frame.
    /// </summary>
    public class TimeCounter
    {
        private CoroutineHandle _timerHandle;

        public float curTimeLeft;

        /// <summary>
        /// Restarts the countdown from timeLimit. onTick runs every frame after the time is taken
        /// off; at zero the time stays at 0, onTick runs once more, then onTimeUp once.
        /// </summary>
        public void StartTimer(float timeLimit, Action onTick, Action onTimeUp)
        {
            StopTimer();
            curTimeLeft = timeLimit;
            _timerHandle = Timing.RunCoroutine(RunTimer(onTick, onTimeUp));
        }

        public void StopTimer()
        {
            Timing.KillCoroutines(_timerHandle);
        }

        /// <summary>
        /// Takes seconds off, no lower than 0; a running timer then ends at its next step.
        /// </summary>
        public void PassTimer(float seconds)
        {
            curTimeLeft = Mathf.Max(curTimeLeft - seconds, 0f);
        }

        private IEnumerator<float> RunTimer(Action onTick, Action onTimeUp)
        {
            while (true)
            {
                // The first step runs when the timer starts; time is taken off from the next
                // frame on.
                yield return 0f;

                curTimeLeft -= Time.deltaTime;
                if (curTimeLeft <= 0f)
                {
                    curTimeLeft = 0f;
                    onTick();
                    onTimeUp();
                    yield break;
                }
                onTick();
            }
        }
    }
}
