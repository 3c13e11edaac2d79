/*
 * Supports driving a Unity Timeline from game code. PlayableAssitantDirector wraps the required
 * PlayableDirector: on Start it maps clip names on label tracks to start times for seeking. It
 * also exposes named typed variables from a PlayableVarAsset, with change events fired only on
 * real changes, binds a camera director to matching outputs of its own and child timelines found
 * on control tracks, and holds an optional config reader. FuncBlockBase gives function blocks an
 * exit event, with a logging debug block and a fixed-answer config reader for testing; Delayer is
 * a clip asset whose playable behaviour is handed the asset itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Jalnera.Timeline
{
    /// <summary>
    /// Answers every lookup with the fixed value "10", reports no config as present, yet reports
    /// every value as present.
    /// </summary>
    public class DebugConfReader : IConfReader
    {
        public Jalnera.Commons.ValueObject GetConfValue(string confName, string row, string col)
        {
            return new Jalnera.Commons.ValueObject("10");
        }

        public bool HasConf(string confName)
        {
            return false;
        }

        public bool HasConfValue(string confName, string row, string col)
        {
            return true;
        }
    }

    public class DebugFuncBlock : FuncBlockBase
    {
        PlayableAssitantDirector _assitantDirector = null;
        /// <summary>
        /// Found lazily on this object or its parents and cached after the first non-null result.
        /// </summary>
        PlayableAssitantDirector AssitantDirector
        {
            get
            {
                if (_assitantDirector == null)
                {
                    _assitantDirector = GetComponentInParent<PlayableAssitantDirector>();
                }
                return _assitantDirector;
            }
        }

        /// <summary>
        /// Logs the slot tag, then the parameter values joined by commas. For example, values a and
        /// b build "a,b," and the trailing comma is cut to give "a,b"; the non-empty check keeps
        /// Substring from getting a negative length.
        /// </summary>
        public override void Startup(string slotTag, Jalnera.Commons.ValueObject[] paramList = null)
        {
            Debug.LogFormat("FuncBlock startup slotTag:{0}", slotTag);
            var log = "";
            if (paramList != null && paramList.Length != 0)
            {
                foreach (var item in paramList)
                {
                    log += item.Value + ",";
                }
                log = log.Substring(0, log.Length - 1);
                Debug.LogFormat("Params:[{0}]", log);
            }
        }

        /// <summary>
        /// Test buttons: SetValue writes 1 to the variable "test", which raises the int change
        /// event only the first time, since later writes are equal. Exit fires the exit event.
        /// </summary>
        void OnGUI()
        {
            GUILayout.BeginVertical();

            if (GUILayout.Button("SetValue"))
            {
                AssitantDirector.SetIntValue("test", 1);
            }

            if (GUILayout.Button("Exit"))
            {
                onExit.Invoke();
            }

            GUILayout.EndVertical();
        }
    }

    /// <summary>
    /// Base for function blocks started by name with optional parameters. The exit event is created
    /// with the object, so it is never null, and Exit fires it.
    /// </summary>
    public abstract class FuncBlockBase : MonoBehaviour, IPlayableFuncBlock
    {
        private FuncBlockEvent m_OnExit = new FuncBlockEvent();
        internal FuncBlockEvent onExit
        {
            get { return m_OnExit; }
        }

        protected virtual void OnEnable()
        {
        }

        public abstract void Startup(string actionName, Jalnera.Commons.ValueObject[] paramList = null);

        public virtual void Exit()
        {
            onExit.Invoke();
        }
    }

    [RequireComponent(typeof(UnityEngine.Playables.PlayableDirector))]
    public class PlayableAssitantDirector : MonoBehaviour, IHasConfReader, ITimelineLabelManager, IPlayableVarManager
    {
        /// <summary>
        /// Static, so one callback is shared by all instances and runs once per frame for each
        /// enabled instance.
        /// </summary>
        internal static UnityEngine.Events.UnityAction OnUpdate = null;
        #region 序列化
        [SerializeField]
        PlayableVarAsset m_PlayableVarAsset;
        #endregion

        #region 事件
        private BoolValueChangeEvent m_onBoolValueChange = new BoolValueChangeEvent();
        private IntValueChangeEvent m_onIntValueChange = new IntValueChangeEvent();
        private FloatValueChangeEvent m_onFloatValueChange = new FloatValueChangeEvent();
        #endregion

        public PlayableVarAsset PlayableVarAsset
        {
            get { return m_PlayableVarAsset; }
        }

        private void Update()
        {
            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }

        public BoolValueChangeEvent onBoolValueChange
        {
            get { return m_onBoolValueChange; }
        }
        public IntValueChangeEvent onIntValueChange
        {
            get { return m_onIntValueChange; }
        }
        public FloatValueChangeEvent onFloatValueChange
        {
            get { return m_onFloatValueChange; }
        }

        /// <summary>
        /// Labels are read once at start; call FetchLabels again after changing the director's
        /// timeline.
        /// </summary>
        void Start()
        {
            FetchLabels();
        }

        private Dictionary<string, double> _labelDict = new Dictionary<string, double>();

        /// <summary>
        /// A repeated label name overwrites the earlier time, so the last clip visited wins.
        /// </summary>
        private void RegisterLabel(string lbl, double startTime)
        {
            if (!_labelDict.ContainsKey(lbl))
            {
                _labelDict.Add(lbl, startTime);
            }
            else
            {
                _labelDict[lbl] = startTime;
            }
        }

        /// <summary>
        /// 加载Label
        /// </summary>
        public void FetchLabels()
        {
            // Clearing first drops labels that no longer exist. The director's asset must be a
            // TimelineAsset; otherwise the as-cast gives null and calling GetOutputTracks on it
            // throws NullReferenceException.
            _labelDict.Clear();

            var tlAsset = Director.playableAsset as TimelineAsset;

            var tracks = tlAsset.GetOutputTracks();
            foreach (TrackAsset track in tracks)
            {
                // Exact type comparison, so tracks of types derived from TimelineLabelTrack are
                // not read.
                if (track.GetType() == typeof(TimelineLabelTrack))
                {
                    var clips = track.GetClips();
                    foreach (TimelineClip clip in clips)
                    {
                        RegisterLabel(clip.displayName, clip.start);
                    }
                }

            }
        }

        /// <summary>
        /// Names come out in the dictionary's enumeration order, not timeline order.
        /// </summary>
        public string[] GetLabelNames()
        {
            var ret = new string[_labelDict.Count];
            var idx = 0;
            foreach (var key in _labelDict.Keys)
            {
                ret[idx] = key;
                idx++;
            }
            return ret;
        }

        public bool HasLabel(string lbl)
        {
            return _labelDict.ContainsKey(lbl);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown label; check HasLabel first, as
        /// SetTime(string) does.
        /// </summary>
        public double LabelTimeOf(string lbl)
        {
            return _labelDict[lbl];
        }

        #region 公开

        private PlayableDirector _director;

        /// <summary>
        /// Cached on first use; RequireComponent keeps a PlayableDirector on the same object.
        /// </summary>
        public PlayableDirector Director
        {
            get
            {
                if (_director == null)
                {
                    _director = GetComponent<PlayableDirector>();
                }
                return _director;
            }
        }

        public List<string> FuncActionNames
        {
            get
            {
                // Unity's object bool conversion treats a destroyed or unassigned asset as
                // missing.
                if (!PlayableVarAsset)
                    return null;
                return PlayableVarAsset.FuncActionNames;
            }
        }

        public List<PlayableVar> PlayableVars
        {
            get
            {
                if (!PlayableVarAsset)
                    return null;
                return PlayableVarAsset.PlayableVars;
            }
        }

        /// <summary>
        /// A linear scan that returns the first variable with this name, or null when there is no
        /// asset or no match.
        /// </summary>
        public PlayableVar GetPlayableVar(string key)
        {
            if (PlayableVarAsset == null)
                return null;

            var fvars = PlayableVarAsset.PlayableVars;
            for (int i = 0; i < fvars.Count; i++)
            {
                if (fvars[i].name == key)
                {
                    return fvars[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Clears coll first, so it comes back empty when there is no asset or no keys. Results
        /// follow key order, unknown keys are skipped, and a repeated key adds the same variable
        /// again.
        /// </summary>
        public void GetPlayableVars(string[] keys, List<PlayableVar> coll)
        {
            coll.Clear();
            if (PlayableVarAsset == null)
                return;

            if (keys == null || keys.Length < 1)
                return;

            var fvars = PlayableVarAsset.PlayableVars;
            for (int j = 0; j < keys.Length; j++)
            {
                for (int i = 0; i < fvars.Count; i++)
                {
                    if (fvars[i].name == keys[j])
                    {
                        coll.Add(fvars[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the value and raises the event with (key, new, old) only when the variable
        /// exists, is Int and the value differs; anything else is ignored silently.
        /// </summary>
        public void SetIntValue(string key, int value)
        {
            var v = GetPlayableVar(key);
            if (v != null && v.type == PlayableVarType.Int && v.intValue != value)
            {
                var oldValue = v.intValue;
                v.intValue = value;
                onIntValueChange.Invoke(key, value, oldValue);
            }
        }

        public void SetFloatValue(string key, float value)
        {
            var v = GetPlayableVar(key);
            if (v != null && v.type == PlayableVarType.Float)
            {
                // A not-equal test written as two comparisons: equal values skip the event, and if
                // either value is NaN both comparisons are false, so nothing is written.
                if (v.floatValue > value || v.floatValue < value)
                {
                    var oldValue = v.floatValue;
                    v.floatValue = value;
                    onFloatValueChange.Invoke(key, value, oldValue);
                }
            }
        }

        public void SetBoolValue(string key, bool value)
        {
            var v = GetPlayableVar(key);
            if (v != null && v.type == PlayableVarType.Bool && v.boolValue != value)
            {
                var oldValue = v.boolValue;
                v.boolValue = value;
                onBoolValueChange.Invoke(key, value, oldValue);
            }
        }

        /// <summary>
        /// Binds the camera director to every output of this asset whose target type is exactly
        /// NimbleCameraDirector, logging each binding.
        /// </summary>
        private void BindingMainCameraToAsset(PlayableDirector director, Cameras.NimbleCameraDirector cameraDirector)
        {
            foreach (PlayableBinding output in director.playableAsset.outputs)
            {
                if (output.outputTargetType == typeof(Cameras.NimbleCameraDirector))
                {
                    director.SetGenericBinding(output.sourceObject, cameraDirector);
                    Debug.LogFormat("Track[{0}] Binding {1}.", output.streamName, cameraDirector);
                }
            }
        }

        public List<PlayableDirector> ChildrenDirectors;

        [SerializeField]
        List<PlayableDirector> m_ChildrenDirectors = new List<PlayableDirector>();
        /// <summary>
        /// Rebuilds the child list from clips on tracks whose type is exactly ControlTrack.
        /// BindingMainCamera uses this list, so run this first or rely on the serialized contents.
        /// </summary>
        public void FetchChildrenTimelineAssets()
        {
            m_ChildrenDirectors.Clear();
            var tlAsset = Director.playableAsset as TimelineAsset;
            var tracks = tlAsset.GetOutputTracks();
            foreach (TrackAsset track in tracks)
            {
                if (track.GetType() == typeof(ControlTrack))
                {
                    var clips = track.GetClips();
                    foreach (TimelineClip clip in clips)
                    {
                        if (clip.asset == null)
                            continue;
                        var srcGoRef = ((ControlPlayableAsset)clip.asset).sourceGameObject;
                        // Resolved against this director; clips without an asset, or whose object is
                        // unresolved or lacks a PlayableDirector, are skipped.
                        var srcGo = srcGoRef.Resolve(Director);//有时asset是空
                        if (srcGo != null)
                        {
                            var childDir = srcGo.GetComponent<PlayableDirector>();
                            if (childDir != null)
                            {
                                m_ChildrenDirectors.Add(childDir);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Children are those stored in m_ChildrenDirectors, e.g. by FetchChildrenTimelineAssets;
        /// passing includeChildren as false binds only this director.
        /// </summary>
        public void BindingMainCamera(Cameras.NimbleCameraDirector cameraDirector, bool includeChildren = true)
        {
            BindingMainCameraToAsset(Director, cameraDirector);
            if (includeChildren)
            {
                for (int i = 0; i < m_ChildrenDirectors.Count; i++)
                {
                    BindingMainCameraToAsset(m_ChildrenDirectors[i], cameraDirector);
                }
            }
        }

        #endregion

        #region 配置
        private IConfReader _confReader;
        /// <summary>
        /// Null until SetConfReader is called.
        /// </summary>
        public IConfReader ConfReader
        {
            get
            {
                return _confReader;
            }
        }

        public void SetConfReader(IConfReader value)
        {
            _confReader = value;
        }
        #endregion

        #region director相关功能
        public void Play()
        {
            Director.Play();
        }
        public void Pause()
        {
            Director.Pause();
        }
        public void Resume()
        {
            Director.Resume();
        }

        public void Stop()
        {
            Director.Stop();
        }

        /// <summary>
        /// An unknown label leaves the time unchanged; a known one jumps to its clip's start time.
        /// </summary>
        public void SetTime(string label)
        {
            if (!HasLabel(label))
                return;
            Director.time = LabelTimeOf(label);
        }

        public void SetTime(double time)
        {
            Director.time = time;
        }

        /// <summary>
        /// 设置整个播放序列的播放速率倍数
        /// </summary>
        public void SetRootSpeed(double value)
        {
            Director.playableGraph.SetRootPlayableSpeed(value);
        }

        #endregion
    }

    /// <summary>
    /// Asset holding the named variables and function action names that a PlayableAssitantDirector
    /// reads.
    /// </summary>
    [CreateAssetMenu(menuName = "Jalnera/Create PlayableVarAsset")]
    [Serializable]
    public class PlayableVarAsset : ScriptableObject
    {
        [SerializeField]
        PlayableVarList m_PlayableVars = new PlayableVarList();
        public List<PlayableVar> PlayableVars { get => m_PlayableVars.Vars; set => m_PlayableVars.Vars = value; }

        [SerializeField]
        FuncActionNameList m_FuncActionNames = new FuncActionNameList();
        public List<string> FuncActionNames { get => m_FuncActionNames.Names; set => m_FuncActionNames.Names = value; }
    }

    /// <summary>
    /// Timeline clip asset with no clip capabilities; by default it pauses on hold and clears by
    /// time.
    /// </summary>
    [Serializable]
    public class Delayer : PlayableAssetBasic, ITimelineClipAsset
    {
        [SerializeField]
        TimelineHoldType m_HoldType = TimelineHoldType.Pause;
        public TimelineHoldType HoldType { get => m_HoldType; }

        [SerializeField]
        DelayerClearMode m_ClearMode = DelayerClearMode.Time;
        internal DelayerClearMode ClearMode { get => m_ClearMode; }


        [SerializeField]
        Jalnera.Commons.SerializableParam m_DelayTime;
        internal Jalnera.Commons.SerializableParam DelayTime { get => m_DelayTime; }

        [SerializeField]
        PlayableCondList m_Conds;
        public System.Collections.Generic.List<PlayableCond> Conds
        {
            get
            {
                return m_Conds.Conds;
            }
        }

        public ClipCaps clipCaps
        {
            get { return ClipCaps.None; }
        }

        /// <summary>
        /// Stores the graph and owner in inherited fields, then creates a DelayerBehaviour playable
        /// and passes it this asset so it can read the hold, clear, delay and condition settings.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            _graph = graph;
            _owner = owner;
            ScriptPlayable<DelayerBehaviour> playable = ScriptPlayable<DelayerBehaviour>.Create(graph);
            DelayerBehaviour behaviour = playable.GetBehaviour();
            behaviour.SetAsset(this);
            return playable;
        }
    }
}
