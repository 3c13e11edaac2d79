using System;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// A children's song playing (the views of ui_children_song_alphabet and ui_children_song_animal),
    /// opened with the song's id. Once the song's sounds are loaded, the singer (m_Singer) sings it over
    /// its background, the instruments' tracks (m_InstrumentSounds) play along muted, and its lyrics run
    /// line by line (m_Lyrics shows the line, m_LyricsMask widens over it, m_WaitAni plays between
    /// lines). A button of m_Instruments chooses an instrument; a role (m_Roles, each with its
    /// instruments' animations m_InstrumentAnimations) that the dragged instrument enters takes it
    /// ("SetSkeletonType"), and a click on the role gives it back ("ReductionInstrument"). After the
    /// song's first play the admire page shows ("StartAdmireShotAnimation"). Its back button releases
    /// it and the song's sounds.
    /// </summary>
    public class ChildrenSongView : UIPage
    {
        [SerializeField]
        private Text m_Title;
        [SerializeField]
        private Text m_Lyrics;
        [SerializeField]
        private RectTransform m_LyricsMask;
        [SerializeField]
        private SkeletonGraphic m_WaitAni;
        [SerializeField]
        private RoleInstrumentController m_Singer;
        [SerializeField]
        private RoleInstrumentController[] m_Roles;
        [SerializeField]
        private Button[] m_Instruments;
        [SerializeField]
        private AudioSource[] m_InstrumentSounds;
        [SerializeField]
        private int[] m_InstrumentTypes;
        [SerializeField]
        private int[] m_InstrumentAnimations;

        private ChildSongInfo mSong;
        private int mLyricsIndex;
        private LyricsQueueItem mLyricsItem;
        private int mInstrument;

        protected override void Init()
        {
            base.Init();
            for (int i = 0; i < m_Instruments.Length; i++)
            {
                int instrument = i;
                m_Instruments[i].onClick.AddListener(() => mInstrument = instrument);
            }
            foreach (var role in m_Roles)
            {
                role.selectType = m_Singer.selectType;
                role.SetInstrumentsTypes(m_InstrumentTypes, m_InstrumentAnimations);
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            IOCManager.SetAppoint<IValueHolder<int>>(this, SetSkeletonType, "GetIntNotice");
            IOCManager.SetAppoint<IValueHolder<int>>(this, ReductionInstrument, "GetIntNotice");
            IOCManager.SetAppoint<IValueHolder<bool>>(this, StartAdmireShotAnimation, "GetBoolNotice");
            int id = int.Parse(((UIArg)arg).UIStringParams[0]);
            mSong = ChildSongInfo.GetSongs().Find(song => song.id == id);
            m_Title.text = mSong.song_name;
            var loader = new SimpleLoader { OnLoaded = PlaySong, IsAutoRelease = true };
            loader.AddABUpdate(mSong.SoundsAB);
        }

        private void PlaySong(SimpleLoader loader)
        {
            var bundles = Singletons<AssetBundlesManager>.Instance;
            for (int i = 0; i < m_InstrumentSounds.Length; i++)
            {
                m_InstrumentSounds[i].clip = bundles.GetAsset<AudioClip>(mSong.SoundsAB, "song_" + mSong.id + "_" + (i + 1));
                m_InstrumentSounds[i].volume = 0;
                m_InstrumentSounds[i].Play();
            }
            m_Singer.SetRoleInstrumentInfo(bundles.GetAsset<AudioClip>(mSong.SoundsAB, "song_" + mSong.id), 0, mSong.id.ToString());
            m_Singer.StartPlay();
            NextLyrics(null);
        }

        /// <summary>
        /// The line after the one that ended: its text shows, its mask starts from nothing, its effect runs.
        /// </summary>
        private void NextLyrics(IQueueExecuter ended)
        {
            mLyricsItem?.Dispose();
            mLyricsItem = null;
            if (mLyricsIndex >= mSong.lyrics.Length)
                return;
            RectTransform word = m_Lyrics.rectTransform;
            mLyricsItem = new LyricsQueueItem(ref m_LyricsMask, ref word, ref m_WaitAni, mSong.lyrics[mLyricsIndex++]);
            mLyricsItem.OnBeforeCommit = ShowLyrics;
            mLyricsItem.OnNextUnit = NextLyrics;
            mLyricsItem.Commit();
        }

        private void ShowLyrics(string lyrics)
        {
            m_Lyrics.text = lyrics;
            m_LyricsMask.sizeDelta = new Vector2(0, m_LyricsMask.sizeDelta.y);
        }

        private RoleInstrumentController FindRole(int skeletonType)
        {
            return Array.Find(m_Roles, role => role.skeletonMouse.SkeletonType == skeletonType);
        }

        private void SetSkeletonType(ref IValueHolder<int> target)
        {
            RoleInstrumentController role = FindRole(target.GetValue());
            if (role != null)
            {
                role.CountSongTime(m_Singer);
                role.StartInstrument(mInstrument, m_InstrumentSounds[mInstrument], Vector3.zero);
            }
        }

        private void ReductionInstrument(ref IValueHolder<int> target)
        {
            RoleInstrumentController role = FindRole(target.GetValue());
            if (role != null)
                role.SkeletonGraphicEnd();
        }

        private void StartAdmireShotAnimation(ref IValueHolder<bool> target)
        {
            if (target.GetValue())
                ViewLoader.CheckUpdateAndOpenView(ChildrenSongPage.AB, "ChildrenSongAdmire");
        }

        protected override void BeforePageClose()
        {
            UIService<UIManager>.Instance.ReleaseUI(openName);
        }

        protected override void Purge()
        {
            base.Purge();
            mLyricsItem?.Dispose();
            if (mSong != null)
                Singletons<AssetBundlesManager>.Instance.UnloadAB(mSong.SoundsAB, true);
        }
    }
}
