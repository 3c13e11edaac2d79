/*
 * Times a span of frame time. Setting TotalTime resets to INITED, and Start begins counting. Each
 * Update then adds Time.deltaTime until TotalTime is reached, when it switches to COMPLETE and
 * zeroes the elapsed time.
 */
using UnityEngine;
namespace Jalnera.Framework.Tools
{
    public struct TimeUpdater
    {
        public const int INITED = 0;
        public const int STARTED = 1;
        public const int COMPLETE = 2;

        private float mTotalTime;
        float mTime;
        int mState;
        /// <summary>
        /// Does nothing unless Start has run. Any overshoot past TotalTime on the final frame is
        /// discarded, because Finish zeroes mTime.
        /// </summary>
        public void Update()
        {
            if (mState == STARTED)
            {
                mTime += Time.deltaTime;
                if (mTime >= TotalTime)
                {
                    mTime -= TotalTime;
                    Finish();
                }
            }
        }
        public void Init()
        {
            mTime = 0;
            mState = INITED;
        }
        public void Start()
        {
            mTime = 0;
            mState = STARTED;
        }
        public void Finish()
        {
            mTime = 0;
            mState = COMPLETE;
        }
        public bool IsCompleted
        {
            get
            {
                return mState > INITED && mState == COMPLETE;
            }
        }
        public float TimeRatio
        {
            get
            {
                // Elapsed time over total, e.g. 1.5 of 2 seconds gives 0.75; it drops back to 0
                // after completion.
                return mTime / TotalTime;
            }
        }
        public float TotalTime
        {
            get { return mTotalTime; }
            set
            {
                mTotalTime = value;
                Init();
            }
        }
    }

}
