// Stand-in for Spine's runtime (Spine, Spine.Unity): a blank skeleton that plays any animation it is
// asked for; each lasts a fixed time (AnimationDuration) on the engine's frames, then fires its
// Complete event (and starts over when it loops; otherwise it stays the track's current animation,
// as its last frame would). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name { get; internal set; }
    }

    public class TrackEntry
    {
        internal float mElapsed;
        internal bool mIsComplete;
        public Animation animation { get; internal set; }
        public bool Loop { get; internal set; }
        public event AnimationState.TrackEntryDelegate Complete;
        internal void OnComplete() { Complete?.Invoke(this); }
    }

    public class AnimationState
    {
        public const float AnimationDuration = 1f;
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        static readonly List<AnimationState> sStates = new List<AnimationState>();
        readonly Dictionary<int, TrackEntry> mTracks = new Dictionary<int, TrackEntry>();

        static AnimationState() { Engine.AddFrameHook(UpdateAll); }

        public AnimationState() { sStates.Add(this); }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return mTracks[trackIndex] = new TrackEntry { animation = new Animation { name = animationName }, Loop = loop };
        }

        /// <summary>The track's animation, or null when it plays none.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            return mTracks.TryGetValue(trackIndex, out var entry) ? entry : null;
        }

        /// <summary>Ends the track's animation (nothing is shown to mix out of).</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            mTracks.Remove(trackIndex);
            return null;
        }

        static void UpdateAll()
        {
            foreach (var state in sStates.ToArray())
                foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(state.mTracks))
                {
                    var entry = pair.Value;
                    if (entry.mIsComplete) continue;
                    entry.mElapsed += Time.deltaTime;
                    if (entry.mElapsed < AnimationDuration) continue;
                    entry.mElapsed = 0;
                    entry.mIsComplete = !entry.Loop;
                    entry.OnComplete();
                }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public AnimationState AnimationState { get; } = new AnimationState();
    }

    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public AnimationState state { get; } = new AnimationState();
    }
}
