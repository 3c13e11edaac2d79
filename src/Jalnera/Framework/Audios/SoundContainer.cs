using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Framework.Audios
{
    /// <summary>
    /// The sound container: it plays the active clips by name on AudioSources kept under one "Sounds"
    /// object. ActiveAudioList and DeactiveAudioList add and take away the clips that can be played;
    /// PlayAudio plays one after its interval, a BGM always looping on the one BGM source and any other
    /// sound on a source of its own, whose onComplete runs once when it ends; StopAudio and StopBGM
    /// stop them. A sound plays at its volume times the game settings' music volume (a BGM) or sound
    /// volume (any other). The handlers are appointed with an ISoundNotice ("SoundNotice") and read their
    /// arguments by name.
    /// </summary>
    public class SoundContainer : ContainerIOC
    {
        private const string ROOT_NAME = "Sounds";
        private const string BGM_NAME = "BGM";
        private const string SOUND_NAME = "Sound";

        /// <summary>
        /// The active clips by name.
        /// </summary>
        private Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();
        /// <summary>
        /// The sounds waiting for their interval (no source yet) and the other sounds playing.
        /// </summary>
        private List<SoundItem> mSounds = new List<SoundItem>();
        /// <summary>
        /// The sources of the other sounds; one no sound holds is free for the next.
        /// </summary>
        private List<AudioSource> mSources = new List<AudioSource>();
        private GameObject mRoot;
        private AudioSource mBGMSource;
        private string mBGMName;

        #region ContainerIOC
        public override void Start()
        {
            base.Start();
            Register<SoundNotice, ISoundNotice>("SoundNotice", Pooling<SoundNotice>.Instance);
            CheckRoot();
            GameUpdater.Instance.Add(OnUpdate);
        }

        public override void Finish()
        {
            base.Finish();
            SetAppoint<ISoundNotice>(this, PlayAudio);
            SetAppoint<ISoundNotice>(this, StopAudio);
            SetAppoint<ISoundNotice>(this, StopBGM);
            SetAppoint<ISoundNotice>(this, ActiveAudioList);
            SetAppoint<ISoundNotice>(this, DeactiveAudioList);
        }

        /// <summary>
        /// Stops every sound, forgets the active clips and destroys the "Sounds" object.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();
            GameUpdater.Instance.Remove(OnUpdate);
            foreach (var item in mSounds)
            {
                if (item.source != null)
                    item.source.Stop();
            }
            if (mBGMSource != null)
                mBGMSource.Stop();
            mSounds.Clear();
            mSources.Clear();
            mClips.Clear();
            if (mRoot != null)
                UnityEngine.Object.Destroy(mRoot);
            mRoot = null;
            mBGMSource = null;
            mBGMName = null;
        }
        #endregion

        #region Appointers
        /// <summary>
        /// Arguments: name, isBGM (false), onComplete (null), volume (1), interval in seconds (0),
        /// isLoop (false).
        /// </summary>
        private void PlayAudio(ref ISoundNotice target)
        {
            string funcName = "PlayAudio";
            string audioName = funcName.GetVar(string.Empty);
            bool isBGM = funcName.GetVar(false);
            Action onComplete = funcName.GetVar<Action>(null);
            float volume = funcName.GetVar(1f);
            float interval = funcName.GetVar(0f);
            bool isLoop = funcName.GetVar(false);
            funcName.ReleaseVars();

            AudioClip clip = GetClip(audioName);
            if (clip == null)
            {
                Debug.LogWarning("warning: No active audio clip named " + audioName + ".");
                return;
            }
            var item = new SoundItem
            {
                audioName = audioName,
                clip = clip,
                isBGM = isBGM,
                onComplete = onComplete,
                volume = volume,
                isLoop = isLoop,
                playTime = Time.time + interval
            };
            if (interval > 0f)
                mSounds.Add(item);
            else
                Play(item);
        }

        /// <summary>
        /// Arguments: name. Stops the sounds of that name other than the BGM, waiting ones too; their
        /// onComplete does not run.
        /// </summary>
        private void StopAudio(ref ISoundNotice target)
        {
            string funcName = "StopAudio";
            string audioName = funcName.GetVar(string.Empty);
            funcName.ReleaseVars();

            StopSounds(item => !item.isBGM && item.audioName == audioName);
        }

        /// <summary>
        /// Arguments: name (empty: any), isFade, fade time. Stops the BGM when its clip has that name,
        /// at once (nothing is faded), and drops the waiting BGMs of that name.
        /// </summary>
        private void StopBGM(ref ISoundNotice target)
        {
            string funcName = "StopBGM";
            string audioName = funcName.GetVar(string.Empty);
            funcName.ReleaseVars();

            bool anyName = string.IsNullOrEmpty(audioName);
            StopSounds(item => item.isBGM && (anyName || item.audioName == audioName));
            if (mBGMName != null && (anyName || mBGMName == audioName))
                StopBGMSource();
        }

        /// <summary>
        /// Arguments: the clips, which become playable by their names (a clip replaces the active one
        /// of the same name).
        /// </summary>
        private void ActiveAudioList(ref ISoundNotice target)
        {
            string funcName = "ActiveAudioList";
            List<AudioClip> clips = funcName.GetVar<List<AudioClip>>(null);
            funcName.ReleaseVars();

            if (clips == null)
                return;
            foreach (var clip in clips)
            {
                if (clip != null)
                    mClips[clip.name] = clip;
            }
        }

        /// <summary>
        /// Arguments: the clips, which stop being playable and stop where they play or wait.
        /// </summary>
        private void DeactiveAudioList(ref ISoundNotice target)
        {
            string funcName = "DeactiveAudioList";
            List<AudioClip> clips = funcName.GetVar<List<AudioClip>>(null);
            funcName.ReleaseVars();

            if (clips == null)
                return;
            foreach (var clip in clips)
            {
                if (ReferenceEquals(clip, null))
                    continue;
                AudioClip active;
                if (mClips.TryGetValue(clip.name, out active) && ReferenceEquals(active, clip))
                    mClips.Remove(clip.name);
                StopSounds(item => ReferenceEquals(item.clip, clip));
                if (mBGMSource != null && mBGMName != null && ReferenceEquals(mBGMSource.clip, clip))
                    StopBGMSource();
            }
        }
        #endregion

        #region Playing
        /// <summary>
        /// Each frame: plays the waiting sounds whose time has come, and ends the sounds that stopped
        /// playing, running their onComplete once.
        /// </summary>
        private void OnUpdate(int dTime)
        {
            foreach (var item in mSounds.ToArray())
            {
                if (!mSounds.Contains(item))
                    continue;
                if (ReferenceEquals(item.source, null))
                {
                    if (Time.time >= item.playTime)
                        Play(item);
                    continue;
                }
                if (item.source != null && item.source.isPlaying)
                    continue;
                // Ended (or its source was destroyed): the source is free before onComplete runs,
                // so onComplete may play the next sound on it.
                mSounds.Remove(item);
                if (item.source != null)
                    item.onComplete?.Invoke();
            }
        }

        private AudioClip GetClip(string audioName)
        {
            AudioClip clip;
            if (string.IsNullOrEmpty(audioName) || !mClips.TryGetValue(audioName, out clip) || clip == null)
                return null;
            return clip;
        }

        /// <summary>
        /// A BGM replaces the one playing and always loops; another sound takes a free source and is
        /// kept until it ends or is stopped.
        /// </summary>
        private void Play(SoundItem item)
        {
            CheckRoot();
            var settings = ApplicationExtensions.GetDataProxy<ProxyGameSettings>((int)DataProxyType.GameSettings);
            if (item.isBGM)
            {
                mSounds.Remove(item);
                mBGMSource.Stop();
                mBGMSource.clip = item.clip;
                mBGMSource.volume = item.volume * settings.MusicVolume;
                mBGMSource.loop = true;
                mBGMSource.Play();
                mBGMName = item.audioName;
                return;
            }
            AudioSource source = GetFreeSource();
            source.clip = item.clip;
            source.volume = item.volume * settings.SoundVolume;
            source.loop = item.isLoop;
            source.Play();
            item.source = source;
            if (!mSounds.Contains(item))
                mSounds.Add(item);
        }

        /// <summary>
        /// Stops and drops the sounds (playing or waiting) that match; onComplete does not run.
        /// </summary>
        private void StopSounds(Predicate<SoundItem> match)
        {
            foreach (var item in mSounds.ToArray())
            {
                if (!match(item))
                    continue;
                mSounds.Remove(item);
                if (item.source != null)
                    item.source.Stop();
            }
        }

        private void StopBGMSource()
        {
            if (mBGMSource != null)
            {
                mBGMSource.Stop();
                mBGMSource.clip = null;
            }
            mBGMName = null;
        }

        /// <summary>
        /// A source no sound holds, or a new one under "Sounds".
        /// </summary>
        private AudioSource GetFreeSource()
        {
            mSources.RemoveAll(source => source == null);
            foreach (var source in mSources)
            {
                if (!mSounds.Exists(item => ReferenceEquals(item.source, source)))
                    return source;
            }
            var sound = new GameObject(SOUND_NAME);
            sound.transform.SetParent(mRoot.transform, false);
            AudioSource created = sound.AddComponent<AudioSource>();
            mSources.Add(created);
            return created;
        }

        /// <summary>
        /// Makes the "Sounds" object with the BGM source when there is none (or it was destroyed).
        /// </summary>
        private void CheckRoot()
        {
            if (mRoot != null && mBGMSource != null)
                return;
            if (mRoot != null)
                UnityEngine.Object.Destroy(mRoot);
            mRoot = new GameObject(ROOT_NAME);
            var bgm = new GameObject(BGM_NAME);
            bgm.transform.SetParent(mRoot.transform, false);
            mBGMSource = bgm.AddComponent<AudioSource>();
            mBGMSource.loop = true;
            mBGMName = null;
            mSources.Clear();
        }
        #endregion

        /// <summary>
        /// A sound asked for: waiting for its time while it has no source, then playing on it.
        /// </summary>
        private class SoundItem
        {
            public string audioName;
            public AudioClip clip;
            public bool isBGM;
            public Action onComplete;
            public float volume;
            public bool isLoop;
            public float playTime;
            public AudioSource source;
        }
    }
}
