/*
 * Wraps a DOTween tween in Unity custom yield instructions so a coroutine can wait for completion,
 * rewind, kill, a loop count, a position or the first play. Each class keeps the tween it was
 * built with. Unity polls keepWaiting every frame and resumes the coroutine once it returns false.
 * Every condition is ANDed with t.active, so a tween that is no longer active releases all of its
 * waiters, even if the awaited state never came.
 */
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenCYInstruction
    {
        public class WaitForCompletion : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get { return t.active && !t.IsComplete(); }
            }

            public WaitForCompletion(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForRewind : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                // Keeps waiting until the tween has played once and position times (completed
                // loops + 1) has fallen to zero. For example, position 0.3 with no completed loops
                // gives 0.3, so the coroutine still waits.
                get { return t.active && (!t.playedOnce || t.position * (t.CompletedLoops() + 1) > 0f); }
            }

            public WaitForRewind(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForKill : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get { return t.active; }
            }

            public WaitForKill(Tween tween)
            {
                t = tween;
            }
        }

        public class WaitForElapsedLoops : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly int elapsedLoops;

            public override bool keepWaiting
            {
                // An elapsedLoops of 0 or less makes the count check false at once, so the wait
                // ends on the first poll.
                get { return t.active && t.CompletedLoops() < elapsedLoops; }
            }

            public WaitForElapsedLoops(Tween tween, int elapsedLoops)
            {
                t = tween;
                this.elapsedLoops = elapsedLoops;
            }
        }

        public class WaitForPosition : CustomYieldInstruction
        {
            private readonly Tween t;
            private readonly float position;

            public override bool keepWaiting
            {
                // The target is compared with position times (completed loops + 1). For example,
                // position 0.5 after one completed loop gives 1.0, which ends a wait for 0.8.
                get { return t.active && t.position * (t.CompletedLoops() + 1) < position; }
            }

            public WaitForPosition(Tween tween, float position)
            {
                t = tween;
                this.position = position;
            }
        }

        public class WaitForStart : CustomYieldInstruction
        {
            private readonly Tween t;

            public override bool keepWaiting
            {
                get { return t.active && !t.playedOnce; }
            }

            public WaitForStart(Tween tween)
            {
                t = tween;
            }
        }
    }
}
