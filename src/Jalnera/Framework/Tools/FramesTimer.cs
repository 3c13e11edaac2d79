/*
 * Counts down a duration in integer milliseconds, driven by OnFixedUpdate ticks, and reports
 * progress and completion through callbacks. Start seeds the remaining time from the end time,
 * turns on Utils.SetUpdater and reports progress 1 at once. On each fixed tick, CheckStop
 * subtracts dTime, fires the update callback at a set interval, and calls TimeEnd when the time
 * runs out. TimeEnd either rewinds for another cycle or stops. Stop, Dispose and Revert turn the
 * updater off and mark the time as ended.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using System;
using UnityEngine;
namespace Jalnera.Framework.Tools
{
    public class FramesTimer : IUpdate, IPoolItem, IDispose
    {

        /// <summary>
        /// Shared by all instances; each constructor or Reinit call takes its current value as
        /// TimerID and then increments it.
        /// </summary>
        public static int TimerInstanceCount = 0;
        /// <summary>
        /// Remaining milliseconds, counting down from mEndTime to 0.
        /// </summary>
        private int mTime = 0;
        /// <summary>
        /// Cycle length in milliseconds: 1.5 seconds becomes 1500, and fractions of a millisecond
        /// are truncated.
        /// </summary>
        private int mEndTime = 0;
        private int mHasRepeated = 0;

        private bool mIsRun = false;
        private bool mIsTimeEnd = false;
        float mUpdateEventInterval = 0;
        float mEventIntervalTime = 0;
        Action<float> mOnTimerUpdate;
        public Action TimerComplete { get; private set; }
        public int Repeat { get; set; }
        public int TimerID { get; private set; }
        public bool IsPause { get; private set; }
        public bool IsAutoDispose { get; set; }


        public FramesTimer() : this(0)
        {

        }

        public void SetTime(float time)
        {
            mEndTime = (int) (time * 1000);
        }

        /// <summary>
        /// A repeat of 0 loops without end (see TimeEnd); the default 1 runs a single cycle.
        /// </summary>
        public FramesTimer(float time, int repeat = 1)
        {
            mHasRepeated = 0;
            Repeat = repeat;
            mEndTime = (int)(time * 1000);
            TimerID = TimerInstanceCount;
            TimerInstanceCount++;
        }

        public void Dispose()
        {
            Utils.SetUpdater(this, false);
            TimerID = -1;
            mTime = 0;
            mHasRepeated = 0;
            mIsTimeEnd = true;
            TimerComplete = null;
            mOnTimerUpdate = null;
            IsPause = false;
        }

        public void Start(Action finish = null, Action<float> update = null, float updateInterval = 1f)
        {
            mEventIntervalTime = 0;
            TimerComplete = finish;
            mOnTimerUpdate = update;
            // The interval arrives in seconds and is stored in ms, so the default 1 fires the
            // update callback once per 1000 ms of ticks.
            mUpdateEventInterval = updateInterval * 1000;
            mIsTimeEnd = false;
            mTime = mEndTime;
            mHasRepeated = 0;
            mIsRun = true;
            IsPause = false;
            Utils.SetUpdater(this);
            InvokeUpdate(mEndTime);
        }

        public void Stop()
        {
            Utils.SetUpdater(this, false);
            mIsTimeEnd = true;
        }

        /// <summary>
        /// onPause receives the remaining milliseconds; OnFixedUpdate ignores ticks while paused.
        /// </summary>
        public void Pause(Action<int> onPause = null)
        {
            IsPause = true;
            if (onPause != null) onPause(mTime);
        }

        public void GoOn()
        {
            IsPause = false;
        }

        public void Proof(int time)
        {
            mTime += time;
        }

        public void ResetTimer(bool startNow = false, Action finish = null, Action<float> update = null, float updateInterval = 1)
        {
            // Stop marks the time as ended, so unless startNow is set, the timer stays idle with
            // the rewound time until Start is called.
            Stop();
            mTime = mEndTime;
            TimerComplete = finish;
            mOnTimerUpdate = update;
            mUpdateEventInterval = updateInterval * 1000;
            if (startNow)
                Start(TimerComplete, mOnTimerUpdate, updateInterval);
        }

        public void Restart()
        {
            // Divides by 1000 because the interval is kept in milliseconds and ResetTimer takes
            // seconds.
            ResetTimer(true, TimerComplete, mOnTimerUpdate, mUpdateEventInterval / 1000f);
        }

        /// <summary>
        /// Prepares a pooled instance with a new cycle length, repeat count and TimerID; the
        /// remaining time is only set later by Start.
        /// </summary>
        public void Reinit(float endTime, int repeat)
        {
            mHasRepeated = 0;
            Repeat = repeat;
            mEndTime = (int)(endTime * 1000);
            TimerID = TimerInstanceCount;
            TimerInstanceCount++;
        }

        public void Revert()
        {
            Utils.SetUpdater(this, false);
            mEventIntervalTime = 0;
            mTime = 0;
            mHasRepeated = 0;
            mIsTimeEnd = true;
            TimerComplete = null;
            mOnTimerUpdate = null;
        }

        protected virtual void CheckStop(int dTime)
        {
            if (mIsTimeEnd)
                return;
            mTime -= dTime;
            mEventIntervalTime += dTime;
            // The accumulator resets to 0 rather than subtracting the interval, so whatever a tick
            // overshoots is dropped.
            if (mEventIntervalTime >= mUpdateEventInterval)
            {
                InvokeUpdate(mTime);
                mEventIntervalTime = 0;
            }
            if (mTime <= 0)
            {
                mTime = 0;
                TimeEnd();
            }
        }

        private void InvokeUpdate(float remainingTime) {
            if (mOnTimerUpdate != null)
            {
                // Fraction of the cycle left: with mEndTime 2000 and 500 ms remaining, the
                // callback gets 0.25.
                float dProcess = remainingTime / mEndTime;
                mOnTimerUpdate(dProcess);
            }
            if (mIsTimeEnd)
                Dispose();
        }

        protected void TimeEnd()
        {
            // Repeat 0 loops forever: the finish callbacks fire every cycle and the time is
            // rewound.
            if (Repeat == 0)
            {
                InvokeFinish();
                mTime += mEndTime;
                return;
            }
            // With Repeat 3, the first two cycle ends raise mHasRepeated from 0 to 1 and then to
            // 2. The third end (2+1==3) stops the timer and finishes.
            if (mHasRepeated + 1 == Repeat)
            {
                Stop();
                InvokeFinish();
                return;
            }
            mHasRepeated++;
            mTime += mEndTime;
        }
        private void InvokeFinish() {
            // Reports progress 0 before the finish callback; once Stop has set the end flag,
            // Dispose then clears the callbacks and the ID.
            if (mOnTimerUpdate != null)
                mOnTimerUpdate(0);
            if (TimerComplete != null)
                TimerComplete();
            if (mIsTimeEnd)
                Dispose();
        }

        public virtual void AddUpdate() { }
        public virtual void RemoveUpdate() { }
        public virtual void OnUpdate(int dTime)
        {
        }

        public virtual void OnLateUpdate()
        {
        }

        /// <summary>
        /// Only this fixed-update hook drives the countdown, which matches IsFixedUpdate being
        /// true.
        /// </summary>
        public virtual void OnFixedUpdate(int dTime)
        {
            if (mIsTimeEnd || IsPause)
                return;
            CheckStop(dTime);
        }

        public virtual bool IsUpdate => false;

        public virtual bool IsFixedUpdate => true;

        public virtual bool IsLateUpdate => false;
        public bool IsTimeEnd
        {
            get {
                // Before the first Start, the timer reports itself as ended.
                if (!mIsRun)
                    return true;
                return mIsTimeEnd; 
            }
        }

        /// <summary>
        /// The getter gives elapsed milliseconds, but the setter takes seconds: setting 2 on a 5000
        /// ms timer leaves 3000 ms remaining.
        /// </summary>
        public int CurrentTime { get { return mEndTime - mTime; } set { mTime = mEndTime - value * 1000; } }
        /// <summary>
        /// Takes elapsed milliseconds, without the seconds scaling that CurrentTime applies.
        /// </summary>
        public float ResetCurrentTime { set { mTime = (int)(mEndTime - value);  } }
    }


}
