// Stand-in for Unity's UnityEngine.Playables (PlayableDirector, PlayableAsset, the playable graph and
// behaviours) and UnityEngine.Timeline (TimelineAsset, tracks, clips), with ExposedReference. Nothing
// is animated or bound. A director that plays builds its graph from its asset (a TimelineAsset makes
// each clip's playable), and its time moves on the engine's frames by Time.deltaTime times the root
// speed, so every run is the same. As the time enters a clip, the clip's behaviour gets
// OnBehaviourPlay; as it leaves, or the director stops, OnBehaviourPause. Timelines are made in code
// as the editor's API makes them (TimelineAsset.CreateTrack, TrackAsset.CreateClip). Only the
// members the game calls are here.
using System;
using System.Collections.Generic;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace UnityEngine
{
    /// <summary>Where an ExposedReference is resolved (a PlayableDirector).</summary>
    public interface IExposedPropertyTable { }

    /// <summary>A scene object referred to from an asset; here only its default value.</summary>
    [Serializable]
    public struct ExposedReference<T> where T : Object
    {
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver) { return defaultValue as T; }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    /// <summary>What a behaviour callback is told about the frame; nothing here reads it.</summary>
    public struct FrameData { }

    /// <summary>An output of an asset and the type of object it binds to. No asset here has one.</summary>
    public struct PlayableBinding
    {
        public Type outputTargetType { get; }
        public Object sourceObject { get; }
        public string streamName { get; }
    }

    /// <summary>A node of a graph: here the behaviour it runs, or none.</summary>
    public struct Playable
    {
        internal readonly PlayableBehaviour mBehaviour;
        internal Playable(PlayableBehaviour behaviour) { mBehaviour = behaviour; }
    }

    /// <summary>A playable that runs a behaviour of type T.</summary>
    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        readonly T mBehaviour;
        ScriptPlayable(T behaviour) { mBehaviour = behaviour; }

        public static ScriptPlayable<T> Create(PlayableGraph graph) { return new ScriptPlayable<T>(new T()); }
        public T GetBehaviour() { return mBehaviour; }
        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.mBehaviour); }
    }

    /// <summary>The code of a playable; the director calls it as its time enters and leaves the clip.</summary>
    public abstract class PlayableBehaviour
    {
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
    }

    /// <summary>
    /// A director's graph while it plays: its root speed and the clips' playables. The default value
    /// is invalid (a director that never played).
    /// </summary>
    public struct PlayableGraph
    {
        internal sealed class Clip
        {
            internal TimelineClip mClip;
            internal Playable mPlayable;
            internal bool mPlaying;
        }

        internal sealed class Data
        {
            internal double mSpeed = 1;
            internal readonly List<Clip> mClips = new List<Clip>();
        }

        internal readonly Data mData;
        internal PlayableGraph(Data data) { mData = data; }

        Data Valid { get { return mData ?? throw new InvalidOperationException("This PlayableGraph is invalid."); } }

        /// <summary>Scales how fast the director's time moves (1 is normal).</summary>
        public void SetRootPlayableSpeed(double speed) { Valid.mSpeed = speed; }

        internal void AddClip(TimelineClip clip, Playable playable) { Valid.mClips.Add(new Clip { mClip = clip, mPlayable = playable }); }
    }

    /// <summary>An asset a director plays; it makes its playable in the director's graph.</summary>
    public class PlayableAsset : ScriptableObject
    {
        public virtual Playable CreatePlayable(PlayableGraph graph, GameObject owner) { return default(Playable); }

        public virtual IEnumerable<PlayableBinding> outputs { get { return new PlayableBinding[0]; } }
    }

    /// <summary>
    /// Plays a PlayableAsset. Play builds the graph (once, until Stop) and plays; Pause and Resume
    /// hold and continue it; Stop ends it, its time back to 0.
    /// </summary>
    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        static readonly List<PlayableDirector> sBuilt = new List<PlayableDirector>();

        static PlayableDirector() { Engine.AddFrameHook(StepAll); }

        [SerializeField] PlayableAsset m_PlayableAsset;
        PlayableGraph.Data mGraph;

        public PlayableAsset playableAsset { get { return m_PlayableAsset; } set { m_PlayableAsset = value; } }
        public double time { get; set; }
        public PlayState state { get; private set; }
        public PlayableGraph playableGraph { get { return new PlayableGraph(mGraph); } }

        public void Play()
        {
            if (mGraph == null)
            {
                mGraph = new PlayableGraph.Data();
                sBuilt.Add(this);
                if (m_PlayableAsset != null) m_PlayableAsset.CreatePlayable(playableGraph, gameObject);
            }
            state = PlayState.Playing;
        }

        public void Pause() { state = PlayState.Paused; }

        public void Resume()
        {
            if (mGraph != null) state = PlayState.Playing;
        }

        public void Stop()
        {
            var graph = mGraph;
            mGraph = null;
            sBuilt.Remove(this);
            state = PlayState.Paused;
            time = 0;
            if (graph != null)
                foreach (var clip in graph.mClips)
                    if (clip.mPlaying) Leave(clip);
        }

        /// <summary>Nothing is animated here, so the binding is not kept.</summary>
        public void SetGenericBinding(Object key, Object value) { }

        static void StepAll()
        {
            sBuilt.RemoveAll(d => d == null);
            foreach (var director in sBuilt.ToArray())
                if (director.mGraph != null && director.state == PlayState.Playing && director.isActiveAndEnabled)
                {
                    director.time += Time.deltaTime * director.mGraph.mSpeed;
                    director.Evaluate(director.mGraph);
                }
        }

        void Evaluate(PlayableGraph.Data graph)
        {
            foreach (var clip in graph.mClips.ToArray())
            {
                bool inside = time >= clip.mClip.start && time < clip.mClip.end;
                if (inside == clip.mPlaying) continue;
                if (inside)
                {
                    clip.mPlaying = true;
                    clip.mPlayable.mBehaviour?.OnBehaviourPlay(clip.mPlayable, default(FrameData));
                }
                else Leave(clip);
            }
        }

        static void Leave(PlayableGraph.Clip clip)
        {
            clip.mPlaying = false;
            clip.mPlayable.mBehaviour?.OnBehaviourPause(clip.mPlayable, default(FrameData));
        }
    }
}

namespace UnityEngine.Timeline
{
    /// <summary>What a clip allows in the editor (blending, looping, ...).</summary>
    [Flags]
    public enum ClipCaps { None = 0 }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    /// <summary>A span of a track, from start for duration seconds, playing its asset.</summary>
    public class TimelineClip
    {
        internal TimelineClip() { }

        public string displayName { get; set; } = string.Empty;
        public double start { get; set; }
        public double duration { get; set; } = 5;
        public double end { get { return start + duration; } }
        public Object asset { get; set; }
    }

    /// <summary>A track of clips. A new clip starts where the track's clips end and lasts 5 s.</summary>
    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> mClips = new List<TimelineClip>();

        public IEnumerable<TimelineClip> GetClips() { return mClips; }

        /// <summary>A clip playing a new asset of type T, named after the type.</summary>
        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = CreateDefaultClip();
            clip.asset = CreateInstance<T>();
            clip.displayName = typeof(T).Name;
            return clip;
        }

        /// <summary>A clip of the track's default kind; no track here names one, so it holds no asset.</summary>
        public TimelineClip CreateDefaultClip()
        {
            var clip = new TimelineClip();
            foreach (var other in mClips) clip.start = Math.Max(clip.start, other.end);
            mClips.Add(clip);
            return clip;
        }
    }

    /// <summary>A track of any playable assets.</summary>
    public class PlayableTrack : TrackAsset { }

    /// <summary>A track whose clips control other objects (their directors); nothing is run here.</summary>
    public class ControlTrack : TrackAsset { }

    public class ControlPlayableAsset : PlayableAsset
    {
        public ExposedReference<GameObject> sourceGameObject;
    }

    /// <summary>A timeline: its tracks, in the order made. Its playable is each clip's playable.</summary>
    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> mTracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetOutputTracks() { return mTracks; }

        public T CreateTrack<T>(string trackName) where T : TrackAsset, new()
        {
            var track = CreateInstance<T>();
            track.name = trackName;
            mTracks.Add(track);
            return track;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            foreach (var track in mTracks)
                foreach (var clip in track.GetClips())
                    if (clip.asset is PlayableAsset asset)
                        graph.AddClip(clip, asset.CreatePlayable(graph, owner));
            return default(Playable);
        }
    }
}
