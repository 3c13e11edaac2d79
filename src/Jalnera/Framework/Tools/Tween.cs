/*
 * Runs a pooled, per-frame tween. Create takes a Tween from the pool and sets its target, and
 * StartTween stores the update callback and duration in a reusable TweenInfo and registers
 * UpdateTween with the GameUpdater singleton. Each tick counts down the delay, then advances
 * elapsed time, maps it through the chosen ease and passes the 0–1 value to onUpdate. When elapsed
 * time reaches duration, onComplete runs and the tween goes back to the pool; Revert unregisters
 * the tick and clears the info and target.
 */
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using System;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Tools
{
    public class Tween : IPoolItem
    {
        TweenInfo mTweenInfo = null;
        Component mTarget = null;
        public TweenInfo Info { get => mTweenInfo; }
        public Component Target { get => mTarget; set => mTarget = value; }

        public static Tween Create(Component source)
        {
            var ret = Pooling<Tween>.From();
            ret.Target = source;
            return ret;
        }

        /// <summary>
        /// Reuses the TweenInfo kept from an earlier use of this pooled object and sets only the
        /// updater and duration here. Delay, ease and onComplete come from setters chained on the
        /// returned info.
        /// </summary>
        public TweenInfo StartTween(Action<float> onUpdate, float duration)
        {
            if (mTweenInfo == null)
                mTweenInfo = new TweenInfo(onUpdate);
            else mTweenInfo.SetUpdater(onUpdate);

            mTweenInfo.duration = duration;
            Singletons<GameUpdater>.Instance.Add(UpdateTween, "");
            return mTweenInfo;
        }

        /// <summary>
        /// Does nothing when the tween was never started. Otherwise it optionally fires onComplete
        /// first, then returns the tween to the pool without waiting for the end.
        /// </summary>
        public static void CancelTween(Tween tween, bool invokeCallBack = false)
        {
            if (tween == null || tween.mTweenInfo == null)
                return;

            if (invokeCallBack && tween.mTweenInfo.onComplete != null)
                tween.mTweenInfo.onComplete();
            Pooling<Tween>.To(tween);
        }

        /// <summary>
        /// Mathf.Lerp clamps the ratio to 0..1, so a zero duration jumps straight to 1. Example:
        /// 0.5 of 2 seconds gives t = 0.25, which becomes 0.25 for Linear, 0.0625 for EaseInQuad
        /// and 0.4375 for EaseOutQuad; an ease not listed yields 1.
        /// </summary>
        float ComputeNormalizedTime(float current, float duration, EaseType ease)
        {
            if (current <= 0)
                return 0;

            var t = Mathf.Lerp(0, 1, current / duration);
            switch (ease)
            {
                case EaseType.Linear:
                    return t;
                case EaseType.EaseInQuad:
                    return Mathf.Pow(t, 2f);
                case EaseType.EaseOutQuad:
                    return -t * (t - 2);
                case EaseType.EaseInExpo:
                    return Mathf.Pow(2, 10 * (t - 1));
                case EaseType.EaseOutExpo:
                    return t >= 1 ? 1 : -Mathf.Pow(2, -10 * t) + 1;
            }
            return 1;
        }
        /// <summary>
        /// While delay is positive a frame only consumes it. Elapsed time starts on the frame after
        /// the delay runs out, and the leftover part of that frame is not carried over.
        /// </summary>
        void UpdateTween(int time)
        {
            if(mTweenInfo.delay> 0)
            {
                mTweenInfo.delay -= Time.deltaTime;
                return;
            }
            mTweenInfo.time += Time.deltaTime;

            var curveT = ComputeNormalizedTime(mTweenInfo.time, mTweenInfo.duration, mTweenInfo.Ease);

            if (mTweenInfo.onUpdate != null)
                mTweenInfo.onUpdate(curveT);

            // By now onUpdate has received exactly 1, since every ease maps a clamped t of 1 to 1.
            if (mTweenInfo.time >= mTweenInfo.duration)
            {
                if (mTweenInfo.onComplete != null)
                    mTweenInfo.onComplete();

                Pooling<Tween>.To(this);

            }
        }

        public void Revert()
        {
            Singletons<GameUpdater>.Instance.Remove(UpdateTween, "");
            mTweenInfo.Clear();
            mTarget = null;
        }

        /// <summary>
        /// Holds a tween's callbacks and timing. Each setter returns the same instance for
        /// chaining, and Clear restores the same defaults as the constructors.
        /// </summary>
        public class TweenInfo
        {
            public Action<float> onUpdate { get; private set; }
            public Action onComplete { get; private set; }
            public float delay { get; set; }
            public float duration { get; set; }
            public float time { get; set; }
            public bool isFinised { get; set; }
            public EaseType Ease { get; set; }

            public TweenInfo()
            {
                onUpdate = default;
                onComplete = default;
                delay = 0;
                duration = 0;
                time = 0;
                isFinised = false;
                Ease = EaseType.Linear;
            }

            public TweenInfo(Action<float> onUpdate)
            {
                this.onUpdate = onUpdate;
                onComplete = default;
                delay = 0;
                duration = 0;
                time = 0;
                isFinised = false;
                Ease = EaseType.Linear;
            }

            public TweenInfo SetDelay(float delay)
            {
                this.delay = delay;
                return this;
            }

            /// <summary>
            /// Presetting elapsed time starts the tween partway along its curve.
            /// </summary>
            public TweenInfo SetTime(float time)
            {
                this.time = time;
                return this;
            }

            public TweenInfo SetDuration(float duration)
            {
                this.duration = duration;
                return this;
            }

            public TweenInfo SetOnComplete(Action onComplete)
            {
                this.onComplete = onComplete;
                return this;
            }

            public TweenInfo SetUpdater(Action<float> onUpdate)
            {
                this.onUpdate = onUpdate;
                return this;
            }

            public TweenInfo SetEase(EaseType ease)
            {
                Ease = ease;
                return this;
            }

            public void Clear()
            {
                onUpdate = default;
                onComplete = default;
                delay = 0;
                duration = 0;
                time = 0;
                isFinised = false;
                Ease = EaseType.Linear;
            }

        }

    }
}
