/*
 * Plays a timed sequence of eased value steps as a coroutine and reports each frame's value
 * through OnValueChange. Run restarts the sequence from the first step. Each step blends from
 * Start to End over Duration seconds of scaled game time and fires OnStepComplete with its index
 * when done. At the end the sequence reports InitialValue and then OnComplete.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace ScriptedAnimations
{
    public class ScriptedAnimation : MonoBehaviour
    {
        [Serializable]
        public class Step
        {
            public EasingFunctions.Ease Easing;
            public float Duration;
            public float Start;
            public float End;
        }

        public float InitialValue;

        public LocalUtils.UnityEventFloat OnValueChange;
        public LocalUtils.UnityEventInt OnStepComplete;
        public UnityEvent OnComplete;

        public Step[] Steps;

        private Coroutine Running;

        [ContextMenu("Run")]
        public void Run()
        {
            // Stopping the previous run first keeps two coroutines from writing values at the same
            // time.
            if (Running != null)
                StopCoroutine(Running);

            Running = StartCoroutine(Flow());
        }

        IEnumerator Flow()
        {
            var stepIdx = 0;
            var stepStartTime = Time.time;

            while(stepIdx < Steps.Length)
            {
                var curTime = Time.time;
                var step = Steps[stepIdx];

                // A finished step advances without yielding, so a zero-duration step completes in
                // the same frame, and the next step starts at phase 0 from this frame's time.
                if (stepStartTime + step.Duration <= curTime)
                {
                    OnStepComplete.Invoke(stepIdx);
                    stepIdx++;
                    stepStartTime = Time.time;
                    continue;
                }

                // For example, a step with Duration 2 that started at time 10 gives phase 0.75 at
                // time 11.5.
                var phase = (curTime - stepStartTime) / step.Duration;
                var easingFn = EasingFunctions.GetEasingFunction(step.Easing);
                var value = easingFn(step.Start, step.End, phase);
                
                OnValueChange.Invoke(value);

                yield return null;
            }

            // With an empty Steps array the loop is skipped, and InitialValue and OnComplete are
            // reported at once.
            OnValueChange.Invoke(InitialValue);
            OnComplete.Invoke();

            Running = null;
        }
    }
}
