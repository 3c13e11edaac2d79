using UnityEngine;
using UnityEngine.Playables;

namespace Jalnera.Timeline
{
    /// <summary>
    /// The playable of a Delayer clip. When the playing timeline enters the clip, it holds the
    /// timeline as the clip's HoldType says (Pause: pauses the director) until the clip's clear mode
    /// is met: Time, once DelayTime seconds of frames have passed; Cond, once every condition holds
    /// on the director's variables. Then it resumes the director. It checks on
    /// PlayableAssitantDirector.OnUpdate, which runs while the director is paused. Leaving the clip
    /// (or the director stopping) ends the hold without resuming.
    /// </summary>
    public class DelayerBehaviour : PlayableBehaviour
    {
        private Delayer mAsset;
        private PlayableAssitantDirector mDirector;
        private float mHeldTime;
        private bool mHolding;

        /// <summary>
        /// Links the behaviour to its clip's asset and the director that owns the graph.
        /// </summary>
        internal void SetAsset(Delayer asset)
        {
            mAsset = asset;
            mDirector = asset.Owner != null ? asset.Owner.GetComponent<PlayableAssitantDirector>() : null;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            if (mHolding || mDirector == null)
                return;
            mHolding = true;
            mHeldTime = 0f;
            if (mAsset.HoldType == TimelineHoldType.Pause)
                mDirector.Pause();
            PlayableAssitantDirector.OnUpdate += Check;
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            EndHold();
        }

        private void Check()
        {
            if (mDirector == null)
            {
                // The director was destroyed while holding.
                EndHold();
                return;
            }
            mHeldTime += Time.deltaTime;
            if (IsCleared())
            {
                EndHold();
                mDirector.Resume();
            }
        }

        private bool IsCleared()
        {
            if (mAsset.ClearMode == DelayerClearMode.Time)
                return mHeldTime >= mAsset.DelayTime.FloatValue - 1e-5f;
            foreach (var cond in mAsset.Conds)
            {
                if (!cond.IsMet(mDirector))
                    return false;
            }
            return true;
        }

        private void EndHold()
        {
            mHolding = false;
            PlayableAssitantDirector.OnUpdate -= Check;
        }
    }
}
