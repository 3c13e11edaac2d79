// Stand-in for Spine's runtime (Spine, Spine.Unity): a blank skeleton that plays any animation it is
// asked for; each lasts a fixed time (AnimationDuration) on the engine's frames, then fires its
// Complete event (and starts over when it loops). Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal float mElapsed;
        public string AnimationName { get; internal set; }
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
            return mTracks[trackIndex] = new TrackEntry { AnimationName = animationName, Loop = loop };
        }

        static void UpdateAll()
        {
            foreach (var state in sStates.ToArray())
                foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(state.mTracks))
                {
                    var entry = pair.Value;
                    entry.mElapsed += Time.deltaTime;
                    if (entry.mElapsed < AnimationDuration) continue;
                    entry.mElapsed = 0;
                    if (!entry.Loop) state.mTracks.Remove(pair.Key);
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
}
