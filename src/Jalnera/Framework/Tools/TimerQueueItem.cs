/*
 * Acts as a single-step queue unit that waits one FramesTimer cycle. Commit starts the timer. When
 * it finishes, OnComplete runs and QueueNext rewinds the timer and passes this item to OnNextUnit
 * so a queue can advance. Revert sends the timer back to the pool it came from, or reclaims it
 * otherwise, and clears all callbacks.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using System;
using UnityEngine;
namespace Jalnera.Framework.Tools
{
    public class TimerQueueItem : IQueueExecuter, IDispose, IPoolItem
    {
        public System.Action OnComplete;
        FramesTimer mTimer;
        private bool mIsDispose;
        private QueueNextUnit mOnNextUnit;
        private QueueUnitExecuted mOnUnitExecuted;
        private QueueUnitCompleted mOnUnitCompleted;

        public TimerQueueItem() { }

        public TimerQueueItem(float time, Action complete = null)
        {
            mTimer = new FramesTimer(time);
            // Uses += so a handler already attached to OnComplete stays alongside the new one.
            OnComplete += complete;
        }

        public void Reinit(float time, Action complete = null)
        {
            mTimer = Pooling<FramesTimer>.From();
            mTimer.Reinit(time, 1);
            OnComplete += complete;
        }

        public void Revert()
        {
            if (Pooling<FramesTimer>.IsUsed(mTimer))
                Pooling<FramesTimer>.To(mTimer);
            else
                Utils.Reclaim(mTimer);
            mOnNextUnit = null;
            mOnUnitExecuted = null;
            mOnUnitCompleted = null;
            OnComplete = null;
            mTimer = null;
        }

        public void Dispose()
        {
            // Ensures Revert runs only once, however often Dispose is called.
            if (mIsDispose)
                return;
            mIsDispose = true;
            Revert();
        }

        public void Commit()
        {
            mTimer.Start(TimerComplete);
        }

        void TimerComplete()
        {
            if (OnComplete != null) OnComplete();
            QueueNext();
        }

        public void QueueNext()
        {
            // Rewinds without restarting, so Commit has to be called again to run the item anew.
            mTimer.ResetTimer();
            if (mOnNextUnit != null)
                mOnNextUnit(this);
        }

        public QueueNextUnit OnNextUnit { get => mOnNextUnit; set => mOnNextUnit = value; }
        public QueueUnitCompleted OnUnitCompleted { get => mOnUnitCompleted; set => mOnUnitCompleted = value; }
        public QueueUnitExecuted OnUnitExecuted { get => mOnUnitExecuted; set => mOnUnitExecuted = value; }

        public int QueueSize { get { return 1; } }

        public Action ActionUnit { get; set; }

        public MethodElement MethodUnit { get; set; }
    }
}
