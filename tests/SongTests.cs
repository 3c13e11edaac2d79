/*
 * Covers the children's song pages. Each test starts the app at the main page with the topic bar
 * shown. EnterSongs opens the song list, OpenSong opens one song and waits until its lyrics have
 * text, and Leave returns to the main page. Playing reads the animation name on track 0 of a Spine
 * skeleton, or null when nothing plays, and Loaded asks the asset bundle manager whether a bundle
 * is still loaded. The tests check listing and bundle release, lyric timing effects, instrument
 * roles and loudness-driven singing, and the lesson opening sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jalnera;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class SongTests
    {
        static T Find<T>(string path) => Root.Find(path).GetComponent<T>();
        static bool Active(string path) => Root.Find(path)?.gameObject.activeSelf == true;
        /// <summary>
        /// An empty track 0 gives null through the null-conditional rather than throwing.
        /// </summary>
        static string Playing(string path) => Find<SkeletonGraphic>(path).AnimationState.GetCurrent(0)?.animation.name;
        static bool Loaded(string ab) => Singletons<AssetBundlesManager>.Instance.GetAB(ref ab) != null;

        /// <summary>
        /// Records notice names. Ready is bound to 2084 through its attribute when added via
        /// IOCManager, and End is added for 2032 by hand.
        /// </summary>
        class SpineNotices
        {
            public readonly List<int> Got = new List<int>();
            [RegisterNotification(2084)] public void Ready(ref INotice n) { Got.Add(n.Name); }
            public void End(ref INotice n) { Got.Add(n.Name); }
        }

        public SongTests()
        {
            App.Start();
            AppFSM.StateName = (int)EnumApplicationState.MainestPage;
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Active("MainestPage/m_Topics")));
        }

        static void EnterSongs()
        {
            App.Click("MainestPage/m_Topics/EnglishSongsPage");
            // Slot 3 becoming active means the list has built its third song.
            Assert.True(Engine.RunUntil(() => Active("ChildrenSongPage/m_SongList/3"), 60));
            Engine.Frame();
        }

        /// <summary>Opens the song from the list and runs until it starts.</summary>
        static void OpenSong(int id, string view)
        {
            App.Click("ChildrenSongPage/m_SongList/" + id);
            Assert.True(Engine.RunUntil(() => Root.Find(view + "/m_Lyrics")?.GetComponent<Text>().text.Length > 0, 60));
        }

        static void Leave()
        {
            App.Click("ChildrenSongPage/m_btnGoBack");
            // Leave waits both for the list page to be gone and for the FSM to be back at the main
            // page.
            Assert.True(Engine.RunUntil(() => Root.Find("ChildrenSongPage") == null && AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage));
        }

        [Fact]
        public void TheSongsButtonListsTheSongsOneOpensAndPlaysAndLeavingReleasesThem()
        {
            EnterSongs();
            Assert.Equal(new[] { "ABC Song", "Old MacDonald", "Phonics Song" }, Root.Find("ChildrenSongPage/m_SongList").GetComponentsInChildren<Text>().Select(t => t.text));
            Assert.False(Active("MainestPage/m_Topics"));
            // The mascot idles, jumps on a click, and returns to idle within 40 frames.
            Assert.Equal("idle", Playing("ChildrenSongPage/m_Mascot"));
            App.Click("ChildrenSongPage/m_Mascot");
            Assert.Equal("jump", Playing("ChildrenSongPage/m_Mascot"));
            Assert.True(Engine.RunUntil(() => Playing("ChildrenSongPage/m_Mascot") == "idle", 40));

            OpenSong(3, "ChildrenSongAlphabet");
            Assert.Equal("Phonics Song", Find<Text>("ChildrenSongAlphabet/m_Title").text);
            // The singer's current source is playing song 3's clip.
            AudioSource voice = Find<RoleInstrumentController>("ChildrenSongAlphabet/m_Singer").CurrentAudioSource;
            Assert.True(voice.isPlaying);
            Assert.Equal("song_3", voice.clip.name);
            App.Click("ChildrenSongAlphabet/m_btnGoBack");
            // One frame after back, the song view is gone and its song bundle is unloaded.
            Engine.Frame();
            Assert.Null(Root.Find("ChildrenSongAlphabet"));
            Assert.False(Loaded("en_children_songs/song_3.ab"));

            Leave();
            // Leaving also unloads the three UI bundles and the config bundle, and the bar returns
            // within five frames.
            Assert.All(new[] { "ui/ui_children_song.ab", "ui/ui_children_song_list_menu.ab", "ui/ui_children_song_alphabet.ab", ChildSongInfo.CONFIG_AB }, ab => Assert.False(Loaded(ab)));
            Assert.True(Engine.RunUntil(() => Active("MainestPage/m_Topics"), 5));
        }

        [Fact]
        public void EnteredNotFromALessonTheSongsLoad()
        {
            // Entering by a state transfer with IsEntranceFromLesson false shows the song list
            // just as the topic button does.
            AppFSM.StateParam = new ChildrenSongStateParam { IsEntranceFromLesson = false };
            AppFSM.TransferToNextState = (int)EnumApplicationState.EnglishSongsPage;
            Assert.True(Engine.RunUntil(() => Active("ChildrenSongPage/m_SongList/3"), 60));
            Engine.Frame();
            Leave();
        }

        [Fact]
        public void LyricsLinesRunTheirEffectsThenMoveTheQueueOn()
        {
            EnterSongs();
            OpenSong(1, "ChildrenSongAlphabet");
            var lyrics = Find<Text>("ChildrenSongAlphabet/m_Lyrics");
            var mask = Find<RectTransform>("ChildrenSongAlphabet/m_Lyrics/m_LyricsMask");
            Assert.Equal("A B C D E F G", lyrics.text);
            Engine.RunFrames(8);
            // The lyrics mask grows during a line and is between 250 and 420 wide after 8 frames.
            Assert.InRange(mask.sizeDelta.x, 250, 420);

            Assert.True(Engine.RunUntil(() => lyrics.text == "H I J K L M N O P", 10));
            Engine.RunFrames(2);
            // Two frames into the next line the mask is back at 0, and the waiting note plays
            // until the mask grows again within 32 frames. The note is then hidden.
            Assert.Equal(0, mask.sizeDelta.x);
            Assert.True(Active("ChildrenSongAlphabet/m_WaitAni"));
            Assert.Equal("note_wait", Playing("ChildrenSongAlphabet/m_WaitAni"));
            Assert.True(Engine.RunUntil(() => mask.sizeDelta.x > 0, 32));
            Engine.RunFrames(8);
            Assert.False(Active("ChildrenSongAlphabet/m_WaitAni"));
            Assert.InRange(mask.sizeDelta.x, 250, 420);

            Assert.True(Engine.RunUntil(() => lyrics.text == "Now I know my ABC", 10));
            // On this line "note" starts between 18 and 24 frames in, and the line holds for at
            // least 24 more frames.
            Engine.RunFrames(18);
            Assert.NotEqual("note", Playing("ChildrenSongAlphabet/m_WaitAni"));
            Engine.RunFrames(6);
            Assert.Equal("note", Playing("ChildrenSongAlphabet/m_WaitAni"));
            Assert.True(Active("ChildrenSongAlphabet/m_WaitAni"));
            Engine.RunFrames(24);
            Assert.Equal("Now I know my ABC", lyrics.text);
            Assert.True(Engine.RunUntil(() => lyrics.text == "Next time sing with me", 6));
            App.Click("ChildrenSongAlphabet/m_btnGoBack");
            Leave();
        }

        [Fact]
        public void TheSingerFollowsTheLoudnessRolesTakeAndGiveBackInstrumentsAndTheSongEndsAfterItsPlays()
        {
            EnterSongs();
            OpenSong(2, "ChildrenSongAnimal");
            const string view = "ChildrenSongAnimal/";
            var singer = Find<SkeletonGraphic>(view + "m_Singer");
            // The singer rests before the song starts.
            Assert.Equal("rest", Playing(view + "m_Singer"));

            // Clicking an instrument and dragging right gives it to role_2, and role_1 stays
            // empty. That instrument's source rises to volume 1 and falls back to 0 when a mouse
            // press returns role_2 to idle.
            App.Click(view + "m_Instruments/guitar");
            Input.Touch(new Vector2(300, 0), TouchPhase.Moved);
            Assert.True(Engine.RunUntil(() => Playing(view + "role_2")?.StartsWith("guitar") == true, 5));
            Assert.Equal(1, Find<AudioSource>(view + "m_InstrumentSounds/guitar").volume);
            Assert.Null(Playing(view + "role_1"));
            Input.PressMouse(new Vector3(300, 0, 0));
            Assert.True(Engine.RunUntil(() => Playing(view + "role_2") == "idle", 5));
            Assert.Equal(0, Find<AudioSource>(view + "m_InstrumentSounds/guitar").volume);

            Engine.RunFrames(5);
            // The singer follows the loudness: "sing" at time scale 1 after five frames, then at 2
            // ten frames later.
            Assert.Equal(("sing", 1f), (Playing(view + "m_Singer"), singer.timeScale));
            Engine.RunFrames(10);
            Assert.Equal(("sing", 2f), (Playing(view + "m_Singer"), singer.timeScale));

            // The admire page shows after the first play.
            Assert.True(Engine.RunUntil(() => Active("ChildrenSongAdmire"), 15));
            var admire = Find<PlaySpineAnimationPage>("ChildrenSongAdmire");

            // In the second play role_2 takes the guitar again and plays it, then swaps it for the
            // drum, which alone sounds; the song ends after its second play.
            Input.Touch(new Vector2(0, -400), TouchPhase.Moved);
            Engine.RunFrames(12);
            App.Click(view + "m_Instruments/guitar");
            Input.Touch(new Vector2(300, 0), TouchPhase.Moved);
            Assert.True(Engine.RunUntil(() => Playing(view + "role_2") == "guitar", 5));
            Engine.RunFrames(2);
            Assert.Equal(1, Find<AudioSource>(view + "m_InstrumentSounds/guitar").volume);
            Input.Touch(new Vector2(0, -400), TouchPhase.Moved);
            Engine.Frame();
            App.Click(view + "m_Instruments/drum");
            Input.Touch(new Vector2(300, 0), TouchPhase.Moved);
            Assert.True(Engine.RunUntil(() => Playing(view + "role_2")?.StartsWith("drum") == true, 5));
            Assert.Equal((0f, 1f), (Find<AudioSource>(view + "m_InstrumentSounds/guitar").volume, Find<AudioSource>(view + "m_InstrumentSounds/drum").volume));
            // role_1 first takes an instrument in the second play; it falls silent with the song.
            Input.Touch(new Vector2(0, -400), TouchPhase.Moved);
            Engine.Frame();
            App.Click(view + "m_Instruments/guitar");
            Input.Touch(new Vector2(-300, 0), TouchPhase.Moved);
            Assert.True(Engine.RunUntil(() => Playing(view + "role_1")?.StartsWith("guitar") == true, 5));
            // The singer's source is live during the second play and becomes null once it ends. At
            // that point role_1 loses its source, the guitar falls to 0, and the admire page plays
            // its non-looping "animation" before closing.
            var twice = Find<RoleInstrumentController>(view + "m_Singer");
            Assert.NotNull(twice.CurrentAudioSource);
            Assert.True(Engine.RunUntil(() => twice.CurrentAudioSource == null, 15));
            Assert.Null(Find<RoleInstrumentController>(view + "role_1").CurrentAudioSource);
            Assert.Equal(0, Find<AudioSource>(view + "m_InstrumentSounds/guitar").volume);
            Assert.Equal("animation", admire.tmpSpine.state.GetCurrent(0).animation.name);
            Assert.False(admire.tmpSpine.state.GetCurrent(0).Loop);
            Assert.True(Engine.RunUntil(() => !Active("ChildrenSongAdmire"), 32));
            Assert.False(admire.IsOpen);

            // The song set up again plays afresh, the admire page shows after its first play again;
            // role_1, silenced by its end, and role_2, given back its drum in a held note, follow
            // their tracks' silences again once they take an instrument.
            void Take(string instrument, float x)
            {
                // Take drags down first, then clicks the instrument and drags sideways: negative x
                // gives it to role_1, positive x to role_2.
                Input.Touch(new Vector2(0, -400), TouchPhase.Moved);
                Engine.Frame();
                App.Click(view + "m_Instruments/" + instrument);
                Input.Touch(new Vector2(x, 0), TouchPhase.Moved);
            }
            // Setting the singer up again with its voice clip and starting it gives a live source
            // three frames later.
            twice.SetRoleInstrumentInfo(Find<AudioSource>(view + "m_Singer/voice").clip, 0, "2");
            twice.StartPlay();
            Engine.RunFrames(3);
            Assert.NotNull(twice.CurrentAudioSource);
            Take("guitar", -300);
            Assert.True(Engine.RunUntil(() => Playing(view + "role_1") == "guitar", 5));
            Take("drum", 300);
            Assert.True(Engine.RunUntil(() => Playing(view + "role_2") == "drum", 5));
            Engine.RunFrames(10);
            Input.PressMouse(new Vector3(300, 0, 0));
            Assert.True(Engine.RunUntil(() => Playing(view + "role_2") == "idle", 5));
            Take("drum", 300);
            // During track silences both roles fall to their wait animations, and the admire page
            // shows and closes again.
            Assert.True(Engine.RunUntil(() => Playing(view + "role_1") == "guitar_wait" && Playing(view + "role_2") == "drum_wait", 20));
            Assert.True(Engine.RunUntil(() => Active("ChildrenSongAdmire"), 30));
            Assert.True(Engine.RunUntil(() => !Active("ChildrenSongAdmire"), 40));

            App.Click(view + "m_btnGoBack");
            OpenSong(3, "ChildrenSongAlphabet");
            // Song 3's singer stops within 35 frames after its single play, then rests with its
            // voice at volume 0.
            var once = Find<RoleInstrumentController>("ChildrenSongAlphabet/m_Singer");
            Engine.RunFrames(25);
            Assert.NotNull(once.CurrentAudioSource);
            Assert.True(Engine.RunUntil(() => once.CurrentAudioSource == null, 10));
            Assert.Equal("rest", Playing("ChildrenSongAlphabet/m_Singer"));
            Assert.Equal(0, Find<AudioSource>("ChildrenSongAlphabet/m_Singer/voice").volume);
            Leave();
        }

        [Fact]
        public void ALessonShowsTheOpeningWhoseSequencePlaysInOrderThenClosesOrLoops()
        {
            var notices = new SpineNotices();
            // IOCManager.AddNotices picks up Ready's attribute id, and End is added for 2032.
            IOCManager.AddNotices(notices.Ready);
            2032.AddNotice(notices.End);
            AppFSM.StateParam = new ChildrenSongStateParam { IsEntranceFromLesson = true, StateChanger = new VideoGameFlow(true) };
            AppFSM.StateName = (int)EnumApplicationState.EnglishSongsPage;
            // From a lesson the opening and trial show while the list and the top bar stay hidden.
            Assert.True(Engine.RunUntil(() => Active("ChildrenSongPage/m_Opening"), 60));
            Assert.True(Active("ChildrenSongPage/m_Trial"));
            Assert.False(Active("ChildrenSongPage/m_SongList"));
            Assert.False(Active("MainestPage/m_Topics"));
            Engine.RunFrames(10);
            // Ten frames in, the opening is not yet playing.
            Assert.Null(Playing("ChildrenSongPage/m_Opening"));

            var opening = Root.Find("ChildrenSongPage/m_Opening").gameObject;
            var played = new List<string>();
            // Each new animation name is added once. Waiting stops after four names or when the
            // object deactivates, so a closing sequence ends with three names and the object
            // hidden.
            bool Record(GameObject spine)
            {
                string name = spine.GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0)?.animation.name;
                if (name != null && played.LastOrDefault() != name) played.Add(name);
                return played.Count == 4 || !spine.activeSelf;
            }
            Assert.True(Engine.RunUntil(() => Record(opening), 150));
            Assert.Equal(new[] { "opening_1", "opening_2", "opening_3" }, played);
            Assert.Equal(new[] { 2084, 2032 }, notices.Got);
            // The opening's alpha is still 1 after it closes.
            Assert.Equal(1f, opening.GetComponent<SkeletonGraphic>().color.a);

            // A copy with isCycle set loops back to opening_1 and stays active.
            var looping = Object.Instantiate(opening);
            looping.GetComponent<SkeletonGraphicPlay>().isCycle = true;
            looping.SetActive(true);
            played.Clear();
            Assert.True(Engine.RunUntil(() => Record(looping), 150));
            Assert.Equal(new[] { "opening_1", "opening_2", "opening_3", "opening_1" }, played);
            Assert.True(looping.activeSelf);
            Object.Destroy(looping);

            // A SkeletonAnimation's sequence closes too.
            var animation = new GameObject("animation");
            var skeleton = animation.AddComponent<SkeletonAnimation>();
            // Reflection sets the skeleton's private animation-name field to a single "show".
            typeof(SkeletonAnimation).GetField("m_AnimationNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(skeleton, new[] { "show" });
            var play = animation.AddComponent<SkeletonGraphicPlay>();
            (play.IsAnimation, play.isBgSpine, play.isClose, play.testWaitTime) = (true, true, true, 0.1f);
            Assert.True(Engine.RunUntil(() => !animation.activeSelf, 60));
            Object.Destroy(animation);
            // The notice handlers are removed before leaving.
            IOCExtensions.RemoveNotices(notices.Ready);
            2032.RemoveNotice(notices.End);
            Leave();
        }
    }
}
