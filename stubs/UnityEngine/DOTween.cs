// Stand-in for DOTween (DG.Tweening): a tween changes a value from where it is to its end over its
// duration, on the engine's frames (Time.deltaTime, so every run is the same), linearly, after its
// delay; it plays its loops (each starting over on the frame after the last ended), then completes
// and calls OnComplete. Rewind puts it back to its start, paused. A tween whose target was destroyed
// is killed (DOTween's safe mode). Only the members the game calls are here.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class Tween
    {
        static readonly List<Tween> sRunning = new List<Tween>();

        static Tween() { Engine.AddFrameHook(UpdateAll); }

        internal object mTarget;
        readonly float mDuration;
        readonly Action<float> mApply;
        float mElapsed, mWaited;
        int mCompletedLoops;
        bool mComplete, mPaused;
        internal float mDelay;
        internal int mLoops = 1;
        internal TweenCallback mOnComplete;

        internal Tween(object target, float duration, Action<float> apply)
        {
            mTarget = target;
            mDuration = duration;
            mApply = apply;
            active = true;
            sRunning.Add(this);
        }

        /// <summary>False once the tween completed or was killed.</summary>
        public bool active { get; private set; }
        /// <summary>True once it started playing (after its delay).</summary>
        public bool playedOnce { get; private set; }
        /// <summary>The time into the current loop.</summary>
        public float position { get { return mElapsed; } }
        public bool IsComplete() { return mComplete; }
        public int CompletedLoops() { return mCompletedLoops; }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Finish();
            active = false;
            sRunning.Remove(this);
        }

        /// <summary>Back to the start (its delay to wait again, no loop done), paused there.</summary>
        public void Rewind()
        {
            if (!active) return;
            mElapsed = mWaited = 0;
            mCompletedLoops = 0;
            mPaused = true;
            mApply(0f);
        }

        static void UpdateAll()
        {
            foreach (var tween in sRunning.ToArray())
                if (tween.active) tween.Step(Time.deltaTime);
        }

        void Step(float deltaTime)
        {
            if (mTarget is UnityEngine.Object unityObject && unityObject == null)
            {
                Kill();
                return;
            }
            if (mPaused) return;
            if (mWaited < mDelay)
            {
                mWaited += deltaTime;
                if (mWaited < mDelay) return;
                deltaTime = mWaited - mDelay;
            }
            playedOnce = true;
            mElapsed = Mathf.Min(mElapsed + deltaTime, mDuration);
            if (mElapsed < mDuration)
            {
                mApply(mElapsed / mDuration);
                return;
            }
            mCompletedLoops++;
            if (mLoops >= 0 && mCompletedLoops >= mLoops)
            {
                Finish();
                return;
            }
            mApply(1f);
            mElapsed = 0;
        }

        void Finish()
        {
            mComplete = true;
            mElapsed = mDuration;
            mCompletedLoops = Math.Max(mCompletedLoops, mLoops);
            mApply(1f);
            active = false;
            sRunning.Remove(this);
            mOnComplete?.Invoke();
        }

        internal static int KillTarget(object target, bool complete)
        {
            var tweens = sRunning.FindAll(t => t.mTarget == target);
            foreach (var tween in tweens) tween.Kill(complete);
            return tweens.Count;
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action<float> apply) : base(target, duration, apply) { }

        /// <summary>A tween of the value from start to end.</summary>
        internal static Tweener Of<T>(object target, T start, T end, Func<T, T, float, T> lerp, Action<T> set, float duration)
        {
            return new Tweener(target, duration, t => set(lerp(start, end, t)));
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Of(setter.Target, getter(), endValue, Color.Lerp, c => setter(c), duration);
        }
    }

    public static class DOVirtual
    {
        /// <summary>A tween of nothing that calls the callback when its delay has passed.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback)
        {
            return new Tween(null, delay, t => { }).OnComplete(callback);
        }
    }

    /// <summary>Every tween here moves linearly, the one ease the game asks for.</summary>
    public enum Ease { Linear }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween { return tween; }

        /// <summary>The object whose DOKill kills it.</summary>
        public static T SetTarget<T>(this T tween, object target) where T : Tween
        {
            tween.mTarget = target;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.mDelay = delay;
            return tween;
        }

        /// <summary>Plays it that many times; -1 for ever.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.mLoops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.mOnComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return Tweener.Of(target, target.color, end, Color.Lerp, c => target.color = c, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return Tweener.Of(target, target.color, end, Color.Lerp, c => target.color = c, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.Of(target, target.localScale, endValue, Vector3.Lerp, v => target.localScale = v, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return Tweener.Of(target, target.sizeDelta, endValue, (a, b, t) => Vector3.Lerp(a, b, t), v => target.sizeDelta = v, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Tweener.Of(target, target.position.x, endValue, Mathf.Lerp, x => target.position = new Vector3(x, target.position.y, target.position.z), duration);
        }

        /// <summary>Kills the tweens of this target (not those of its transform); the number killed.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return Tween.KillTarget(target, complete);
        }
    }
}
