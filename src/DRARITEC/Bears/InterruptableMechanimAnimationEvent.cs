/*
 * Raises its two extra events only when the state is exited with its normalized time still below
 * 1, and puts the base exit handlers between them.
 */
using System;
using UnityEngine;

namespace DRARITEC.Bears
{
    /// <summary>
    /// Also reports a state left before its end: Interrupting before the StateExit handlers run,
    /// Interrupted after them.
    /// </summary>
    public class InterruptableMechanimAnimationEvent : MechanimAnimationEvent
    {
        public event Action Interrupting;
        public event Action Interrupted;

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The whole part of normalizedTime counts finished loops, so a looping state left at
            // 1.3 is not interrupted, while a state left at 0.6 is.
            var isInterrupted = stateInfo.normalizedTime < 1f;

            if (isInterrupted)
            {
                var interrupting = Interrupting;
                if (interrupting != null)
                {
                    interrupting();
                }
            }

            // The base call raises StateExit.
            base.OnStateExit(animator, stateInfo, layerIndex);

            if (isInterrupted)
            {
                var interrupted = Interrupted;
                if (interrupted != null)
                {
                    interrupted();
                }
            }
        }
    }
}
