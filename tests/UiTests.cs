/*
 * Exercises the UI layer through the running app by opening windows, alerts, sounds, effects and
 * the loading widget through the framework's entry points. Each test then clicks buttons by their
 * path under Root and checks callbacks, texts and active flags. Most tests run a few engine frames
 * between opening something and looking it up, because the view is only expected to appear after
 * those frames. The sound checks share PlayingCount, which counts the AudioSources that are
 * playing under the last root named Sounds.
 */
using System.Collections.Generic;
using Game.UI.Window;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class UiTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so App.Start runs before every test method.
        /// </summary>
        public UiTests() { App.Start(); }


        [Fact]
        public void AnnouncementWindowShowsItsContentAndClosesWithItsButton()
        {
            // back turns true only through backAction, so the later assert shows that the close
            // button invoked the parameter's callback.
            bool back = false;
            var param = AnnouncementWindowParam.Create("Lesson 3 is new");
            param.backAction = () => back = true;
            UIService<UIManager>.Instance.OpenUI(param);
            // Three frames give the window time to load and show before Root.Find looks it up.
            Engine.RunFrames(3);
            var window = Root.Find("AnnouncementWindow");
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal("Lesson 3 is new", window.Find("contentText").GetComponent<Text>().text);

            // No frames run after the click, so backAction and the hiding are both expected to
            // happen synchronously inside the click.
            App.Click("AnnouncementWindow/closeBtn");
            Assert.True(back);
            Assert.False(window.gameObject.activeSelf);
        }

        [Fact]
        public void UINoticeOpensAViewAndASecondOpenFollowsItsShowMode()
        {
            // The notice is taken from the pool and carries the bundle name and the argument, and
            // SUB_OPEN_UI with the view name opens that view.
            var notice = Pooling<UINotice>.From();
            notice.ABName = "ui/announcement_window.ab";
            notice.UIArg = AnnouncementWindowParam.Create("first");
            notice.Call(UICommand.SUB_OPEN_UI, "AnnouncementWindow");
            Engine.RunFrames(3);
            var text = Root.Find("AnnouncementWindow/contentText").GetComponent<Text>();
            Assert.Equal("first", text.text);
            // A second OpenUI while the window is open leaves the text at "first", whereas the
            // message box below shows "two" for its second open; this is the difference in show
            // mode that the test checks.
            UIService<UIManager>.Instance.OpenUI(AnnouncementWindowParam.Create("second"));
            Assert.Equal("first", text.text);

            UIUtils.OpenMessageBox("Note", "one");
            Engine.RunFrames(3);
            UIUtils.OpenMessageBox("Note", "two");
            Assert.Equal("two", Root.Find("MessageBoxWindow/contentText").GetComponent<Text>().text);

            // SUB_CLOSE_UI is expected to hide the view at once, without running any frames.
            notice.Call(UICommand.SUB_CLOSE_UI, "AnnouncementWindow");
            Assert.False(text.gameObject.activeInHierarchy);
            // Opening with a null argument is expected to log the message rather than throw, and
            // App.Output captures what is written during the call.
            string output = App.Output(() => UIService<UIManager>.Instance.OpenUI(null));
            Assert.Contains("Arg do not allow empty", output);
        }

        [Fact]
        public void ViewLoaderLoadsTheBundleThenOpensTheView()
        {
            IView opened = null;
            // Unloading the bundle first makes the loader take its loading path, so the callback
            // has not run yet right after the call and opened is still null until frames pass.
            Singletons<Jalnera.Framework.Managers.AssetBundlesManager>.Instance.UnloadAB("ui/middle_quit_class_window.ab");
            ViewLoader.CheckUpdateAndOpenView("middle_quit_class_window", "MiddleQuitClassWindow", n => opened = ((UINotice)n).View);
            Assert.Null(opened);
            Engine.RunFrames(3);
            Assert.Equal("MiddleQuitClassWindow", opened.openName);
            Assert.True(opened.IsOpen);
            opened.Close();
        }

        [Fact]
        public void QuitClassWindowRunsTheAnswerAndCloses()
        {
            var answers = new List<string>();
            // The same param object is opened twice, and each answer runs once in click order,
            // giving ["confirm", "cancel"].
            var param = Pooling<MiddleQuitClassWindowParam>.From();
            param.ConfirmFunc = () => answers.Add("confirm");
            param.CancelFunc = () => answers.Add("cancel");
            UIService<UIManager>.Instance.OpenUI(param);
            Engine.RunFrames(3);
            App.Click("MiddleQuitClassWindow/confirmBtn");
            Assert.False(Root.Find("MiddleQuitClassWindow").gameObject.activeSelf);
            UIService<UIManager>.Instance.OpenUI(param);
            App.Click("MiddleQuitClassWindow/cancelBtn");
            Assert.Equal(new[] { "confirm", "cancel" }, answers);
        }

        [Fact]
        public void AlertsAnswerTheirCallbacks()
        {
            var results = new List<string>();
            // Alert callbacks receive JSON: confirm gives {"select_code":1}, and the cancel button
            // of the two-button alert gives {"select_code":0}.
            UIUtils.OpenAlert("", "Sign out?", results.Add);
            Engine.RunFrames(3);
            App.Click("MessageBoxWindow/confirmBtn");
            UIUtils.OpenAlert("", "Clear the cache?", "Cancel", "OK", results.Add, AlerStyle.UIAlertActionStyleCancel, AlerStyle.UIAlertActionStyleDestructive);
            App.Click("MessageBoxWindow/cancelBtn");
            Assert.Equal(new[] { "{\"select_code\":1}", "{\"select_code\":0}" }, results);

            int confirmed = 0;
            // No frames run before this click, so it relies on the message box window already
            // being loaded by the first alert.
            UIUtils.OpenMessageBox(this, "Leave the test?", () => confirmed++, () => { });
            App.Click("MessageBoxWindow/confirmBtn");
            Assert.Equal(1, confirmed);

            // The tip shows its text with the confirm button hidden, and it is expected to hide
            // itself within 30 more frames.
            UIUtils.ShowTip("Saved", 0.5f, 0.5f);
            Engine.RunFrames(3);
            var tip = Root.Find("TipWindow");
            Assert.Equal("Saved", tip.Find("contentText").GetComponent<Text>().text);
            Assert.False(tip.Find("confirmBtn").gameObject.activeSelf);
            Engine.RunFrames(30);
            Assert.False(tip.gameObject.activeSelf);
        }

        [Fact]
        public void SoundsPlayByNameFromTheActiveClips()
        {
            // The clips exist only in memory and carry just the names that PlayAudio looks up.
            var clips = new List<AudioClip> { new AudioClip { name = "ding" }, new AudioClip { name = "song" } };
            int done = 0;
            "PlayAudio".Var("ding").Var(false).Var<System.Action>(() => done++).VarEnd<ISoundNotice>("SoundNotice");
            // Before ActiveAudioList registers the clips, PlayAudio for "ding" starts nothing.
            Assert.Equal(0, PlayingCount());
            "ActiveAudioList".Var(clips).VarEnd<ISoundNotice>("SoundNotice");
            "PlayAudio".Var("ding").Var(false).Var<System.Action>(() => done++).VarEnd<ISoundNotice>("SoundNotice");
            "PlayAudio".Var("song").Var(true).VarEnd<ISoundNotice>("SoundNotice");
            // Both clips play, and after 45 frames only "song" is still playing while the callback
            // passed with "ding" has run exactly once.
            Assert.Equal(2, PlayingCount());
            Engine.RunFrames(45);
            Assert.Equal(1, done);
            Assert.Equal(1, PlayingCount());
            "StopBGM".Var("song").Var(true).Var(1f).VarEnd<ISoundNotice>("SoundNotice");
            // StopBGM is expected to stop "song" immediately, with no frames run.
            Assert.Equal(0, PlayingCount());

            "DeactiveAudioList".Var(clips).VarEnd<ISoundNotice>("SoundNotice");
            "PlayAudio".Var("ding").VarEnd<ISoundNotice>("SoundNotice");
            // After DeactiveAudioList the same "ding" request plays nothing.
            Assert.Equal(0, PlayingCount());
        }

        [Fact]
        public void EffectsMoveTheirRectsThenComplete()
        {
            // The effect is a child of the group named "Enter", and StartEffect finds effects by
            // that name.
            var group = new GameObject("effects", typeof(RectTransform)).AddComponent<Jalnera.Framework.Tools.UIEffectGroup>();
            var effect = new GameObject("Enter", typeof(RectTransform)).AddComponent<Jalnera.Applications.UI.UIEffectComponent>();
            effect.transform.SetParent(group.transform);
            effect.EffectCreaterType = Jalnera.Applications.UI.EffectCreaterType.RectPosition;
            effect.SetEffectInfoByCreateType();
            var info = (Jalnera.Applications.UI.RectEffectInfo)effect.ChoosenEffectInfo;
            info.start = new Vector2(0, 0);
            info.end = new Vector2(90, 30);
            // With a 0.1 delay and a 0.3 duration, x is expected between 20 and 70 of 90 after 7
            // frames, and the move ends exactly at (90, 30) after 6 more frames.
            info.totalTime = 0.3f;
            info.delayStartTime = 0.1f;
            var done = new List<string>();
            group.Init();
            group.StartEffect("Enter", () => done.Add("enter"));
            // An unknown name such as "Missing" runs its callback at once, before "Enter"
            // completes.
            group.StartEffect("Missing", () => done.Add("missing"));
            Assert.Equal(new[] { "missing" }, done);
            Engine.RunFrames(7);
            var position = ((RectTransform)effect.transform).anchoredPosition;
            Assert.InRange(position.x, 20f, 70f);
            Engine.RunFrames(6);
            Assert.Equal(new Vector2(90, 30), ((RectTransform)effect.transform).anchoredPosition);
            Assert.Equal(new[] { "missing", "enter" }, done);
        }

        [Fact]
        public void LoadingWidgetShowsUntilEveryLoadEnded()
        {
            // Calls are counted, so two Loading calls need two Loaded calls before the widget
            // hides.
            NormalLoadingWidget.Loading();
            NormalLoadingWidget.Loading();
            Engine.RunFrames(3);
            Assert.True(Root.Find("NormalLoadingWidget").gameObject.activeSelf);
            NormalLoadingWidget.Loaded();
            Assert.True(Root.Find("NormalLoadingWidget").gameObject.activeSelf);
            NormalLoadingWidget.Loaded();
            Assert.False(Root.Find("NormalLoadingWidget").gameObject.activeSelf);
        }

        /// <summary>
        /// Enumerable.Last throws when no root is named Sounds, and the last match is used if there
        /// are several.
        /// </summary>
        static int PlayingCount()
        {
            int playing = 0;
            foreach (var source in System.Linq.Enumerable.Last(Engine.Roots(), go => go.name == "Sounds").GetComponentsInChildren<AudioSource>())
                if (source.isPlaying) playing++;
            return playing;
        }
    }
}
