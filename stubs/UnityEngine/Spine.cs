// Stand-in for Spine's runtime (Spine, Spine.Unity): a blank skeleton whose data holds the animations
// its view names (m_AnimationNames, as its data asset would), each lasting AnimationDuration. It plays
// any animation it is asked for on the engine's frames, times its timeScale, while its component is
// active, then fires the entry's and the state's Complete events (and starts over when it loops;
// otherwise it stays the track's current animation, as its last frame would). Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string name { get; internal set; }
        public float duration { get { return AnimationState.AnimationDuration; } }
    }

    /// <summary>A list over its array; the array is exactly Count long here.</summary>
    public class ExposedList<T>
    {
        public T[] Items { get; internal set; } = new T[0];
        public int Count { get { return Items.Length; } }
    }

    public class SkeletonData
    {
        public ExposedList<Animation> animations { get; } = new ExposedList<Animation>();
    }

    public class Skeleton
    {
        public SkeletonData Data { get; } = new SkeletonData();

        /// <summary>Nothing is drawn, so there is no pose to set.</summary>
        public void SetSlotsToSetupPose() { }

        internal static Skeleton Of(string[] animationNames)
        {
            var skeleton = new Skeleton();
            skeleton.Data.animations.Items = Array.ConvertAll(animationNames ?? new string[0], n => new Animation { name = n });
            return skeleton;
        }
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
        readonly Behaviour mOwner;
        readonly Func<float> mTimeScale;

        static AnimationState() { Engine.AddFrameHook(UpdateAll); }

        internal AnimationState(Behaviour owner, Func<float> timeScale)
        {
            mOwner = owner;
            mTimeScale = timeScale;
            sStates.Add(this);
        }

        /// <summary>Told when any of its entries completes, after the entry's own handlers.</summary>
        public event TrackEntryDelegate Complete;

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

        public void ClearTracks() { mTracks.Clear(); }

        static void UpdateAll()
        {
            sStates.RemoveAll(s => s.mOwner == null);
            foreach (var state in sStates.ToArray())
            {
                if (!state.mOwner.isActiveAndEnabled) continue;
                foreach (var pair in new List<KeyValuePair<int, TrackEntry>>(state.mTracks))
                {
                    var entry = pair.Value;
                    if (entry.mIsComplete) continue;
                    entry.mElapsed += Time.deltaTime * state.mTimeScale();
                    if (entry.mElapsed < AnimationDuration) continue;
                    entry.mElapsed = 0;
                    entry.mIsComplete = !entry.Loop;
                    entry.OnComplete();
                    state.Complete?.Invoke(entry);
                }
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        [SerializeField] string[] m_AnimationNames = new string[0];
        public string startingAnimation = "";
        public float timeScale = 1f;
        AnimationState mState;
        Skeleton mSkeleton;

        public AnimationState AnimationState { get { return mState ?? (mState = new AnimationState(this, () => timeScale)); } }
        public Skeleton Skeleton { get { return mSkeleton ?? (mSkeleton = Skeleton.Of(m_AnimationNames)); } }
        public SkeletonData SkeletonData { get { return Skeleton.Data; } }
    }

    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        [SerializeField] string[] m_AnimationNames = new string[0];
        [SerializeField] string m_AnimationName = "";
        public float timeScale = 1f;
        AnimationState mState;
        Skeleton mSkeleton;

        public AnimationState AnimationState { get { return mState ?? (mState = new AnimationState(this, () => timeScale)); } }
        public AnimationState state { get { return AnimationState; } }
        public Skeleton Skeleton { get { return mSkeleton ?? (mSkeleton = Skeleton.Of(m_AnimationNames)); } }

        /// <summary>The animation on track 0, else the one it starts with.</summary>
        public string AnimationName
        {
            get
            {
                var entry = AnimationState.GetCurrent(0);
                return entry != null ? entry.animation.name : m_AnimationName;
            }
        }
    }
}
