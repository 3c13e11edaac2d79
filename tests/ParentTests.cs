/*
 * Drives the parent center through the running app: each test starts the app with no access token,
 * opens the center from the main screen's entrance widget, and checks the UI tree found under
 * Root. OpenCenter waits for the main state, clicks the entrance, and answers the unlock page's
 * addition question by reading its two operands and clicking the answer button whose label shows
 * their sum. Press and Answer then act on setting entries and on the message box the entries
 * raise. The tests cover leaving the center, the block and entry layout, the profile card, saved
 * volumes, entry pages, cache clearing and sign-out, rating bars and top-bar notices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.UI.Window;
using Jalnera;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class ParentTests
    {
        /// <summary>
        /// Resolved on every access, so it always refers to whichever center page is open at that
        /// moment.
        /// </summary>
        static ParentSetting Setting => Root.Find("ParentCenterPage/viewport/content/m_ParentSetting").GetComponent<ParentSetting>();
        /// <summary>
        /// A view counts as open whenever the UI manager returns a non-null panel under that name.
        /// </summary>
        static bool IsOpen(string view) => UIService<UIManager>.Instance.GetView<UIPanel>(view, true) != null;
        /// <summary>
        /// Callers run a few frames before reading this, so that the message box exists.
        /// </summary>
        static string MessageText => Root.Find("MessageBoxWindow/contentText").GetComponent<Text>().text;

        /// <summary>
        /// xUnit creates a new instance for each test, so every test restarts the app and clears
        /// the token. Each test therefore starts logged out unless it sets a token itself.
        /// </summary>
        public ParentTests()
        {
            App.Start();
            Singletons<PlayerLocalData>.Instance.PlayerInfo.access_token = null;
        }

        /// <summary>Opens the center from its entrance on the main screen; the gate comes first.</summary>
        static void OpenCenter(bool isPassGate = true)
        {
            // Setting the state name moves the FSM to the main page. The wait also requires that
            // no center page remains from an earlier opening and that the entrance widget is
            // shown.
            AppFSM.StateName = (int)EnumApplicationState.MainestPage;
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("ParentCenterPage") == null && IsOpen("ParentCenterEntranceWidget")));
            App.Click("ParentCenterEntranceWidget/m_Button");
            // The gate and the center open together, and the gate stays over the center until it
            // is answered.
            Assert.True(Engine.RunUntil(() => IsOpen("ParentCenterPage") && IsOpen("ParentUnlockPage")));
            // With isPassGate false the caller is left on the gate, for example to test the gate's
            // back button.
            if (!isPassGate)
                return;
            // The question is split on spaces, with sum[0] and sum[2] taken as the operands. For a
            // question "3 + 4" the expected answer is 7.
            string[] sum = Root.Find("ParentUnlockPage/m_Question").GetComponent<Text>().text.Split(' ');
            int answer = int.Parse(sum[0]) + int.Parse(sum[2]);
            // Only answer buttons 0 to 2 are searched. First throws when no label matches, which
            // fails the test.
            int right = Enumerable.Range(0, 3).First(i => Root.Find("ParentUnlockPage/answers/" + i + "/label").GetComponent<Text>().text == answer.ToString());
            App.Click("ParentUnlockPage/answers/" + right);
            // This is checked right after the click without running any frames, so a correct
            // answer must close the gate at once.
            Assert.False(IsOpen("ParentUnlockPage"));
        }

        /// <summary>
        /// Finds the entry's child button, "button" by default, and asserts that it is active,
        /// enabled and interactable, using the entry's key name as the failure message. It then
        /// invokes onClick directly rather than simulating a pointer click.
        /// </summary>
        static void Press(IItemEntry item, string button = "button")
        {
            var b = item.transform.Find(button).GetComponent<Button>();
            Assert.True(b.isActiveAndEnabled && b.interactable, item.ItemKeyName);
            b.onClick.Invoke();
        }

        static void Answer(bool isYes)
        {
            App.Click(isYes ? "MessageBoxWindow/confirmBtn" : "MessageBoxWindow/cancelBtn");
        }

        [Fact]
        public void TheGateComesFirstAndItsBackClosesTheCenter()
        {
            OpenCenter();
            Assert.True(IsOpen("ParentCenterPage"));
            // Once the gate is passed, the center's back button must remove the center page
            // entirely.
            App.Click("ParentCenterPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => Root.Find("ParentCenterPage") == null));
            OpenCenter(false);
            // The second opening stops at the gate, and the gate's back button must also return to
            // the main page with the topic bar shown.
            App.Click("ParentUnlockPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("ParentCenterPage") == null));
            Assert.True(Root.Find("MainestPage/m_Topics").gameObject.activeSelf);
            NoticeManager.Instance.SendNotice(2068);
            NoticeManager.Instance.SendNotice(2012);
        }

        [Fact]
        public void SectionsAndEntriesFollowTheTablesLabelledWithIcons()
        {
            OpenCenter();
            Assert.Equal("个人中心", Root.Find("ParentCenterPage/m_Title").GetComponent<Text>().text);
            // Children 1 to 5 of the settings content are read as function blocks, so child 0 is
            // skipped. The five block names must come back in exactly this order.
            Assert.Equal(new[] { "个人信息", "功能设置", "分享爱", "关于我们", "退出" }, Enumerable.Range(0, 5).Select(i => Root.Find("ParentCenterPage/viewport/content/m_ParentSetting").GetChild(i + 1).GetComponent<IFuncBlock>().BlockName));
            // A key that the information block does not contain gives null from GetItem.
            Assert.Null(Setting.GetItem("information", "redeem_code"));
            var mail = Setting.GetItem<CommonItem>("information", "message_notify");
            Assert.Equal("消息通知", mail.ItemName);
            Assert.Equal("icon_mail", mail.transform.Find("icon").GetComponent<Image>().sprite.name);
            // The information block must list its entries in exactly this key order.
            Assert.Equal(new[] { "baby_info", "message_notify", "signin_record", "clean_catch", "my_english_song", "study_rate" }, Setting.GetBlock("information").GetEntryList().Select(e => e.ItemKeyName));
        }

        [Fact]
        public void TheProfileCardShowsTheChildWhenLoggedInAndTheLoginOtherwise()
        {
            OpenCenter();
            // While logged out the quit block is hidden, and the profile card's login button opens
            // the login page.
            Assert.False(Setting.GetBlock("quit").IsVisable);
            Press(Setting.GetItem("information", "baby_info"), "login");
            Assert.True(Engine.RunUntil(() => IsOpen("LoginPage")));
            UIService<UIManager>.Instance.ReleaseUI("LoginPage");
            App.Click("ParentCenterPage/m_btnGoBack");

            // Profile proxy 200 is filled before the token is set and the center reopened, so the
            // card is built from these values. Gender "2" gives the girl header and the second
            // expected label, and the age text is the range with a suffix.
            var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(200);
            profile.ChildNickName = "Mia";
            profile.ChildGender = "2";
            profile.AgeRange = "4-5";
            Singletons<PlayerLocalData>.Instance.PlayerInfo.access_token = "logged-in";
            OpenCenter();
            var baby = Setting.GetItem<BabyItem>("information", "baby_info");
            Assert.Equal(new[] { "Mia", "小公主", "4-5岁" }, new[] { "name", "gender", "age" }.Select(n => baby.transform.Find(n).GetComponent<Text>().text));
            Assert.Equal("header_girl", baby.Header.name);
            // With a token set, the login background is hidden and the quit block shows.
            Assert.False(baby.transform.Find("m_LoginBg").gameObject.activeSelf);
            Assert.True(Setting.GetBlock("quit").IsVisable);
            Press(baby, "edit");
            Assert.True(Engine.RunUntil(() => IsOpen("ChildPage")));
            UIService<UIManager>.Instance.ReleaseUI("ChildPage");
        }

        [Fact]
        public void VolumeSlidersSetTheVolumesSoundsPlayAtAndAreReadBackAtTheNextStart()
        {
            OpenCenter();
            var music = Setting.GetItem<MusicItem>("fun_setting", "music_setting");
            // Setting Slider.value fires its change handler, so these lines apply music 0.3 and
            // effects 0.6 as a user drag would.
            music.transform.Find("music").GetComponent<Slider>().value = 0.3f;
            music.transform.Find("effect").GetComponent<Slider>().value = 0.6f;
            // Both clips are activated through the sound notice. "ding" is then played plainly and
            // "tune" with an extra true argument, and the assertion expects "tune" at the music
            // volume and "ding" at the effects volume.
            var clips = new List<AudioClip> { new AudioClip { name = "ding" }, new AudioClip { name = "tune" } };
            "ActiveAudioList".Var(clips).VarEnd<ISoundNotice>("SoundNotice");
            "PlayAudio".Var("ding").VarEnd<ISoundNotice>("SoundNotice");
            "PlayAudio".Var("tune").Var(true).VarEnd<ISoundNotice>("SoundNotice");
            // Sources are taken from the last root object named Sounds and filtered to those
            // playing. Where keeps the child order, so "tune" must come before "ding" in the
            // hierarchy.
            var playing = Engine.Roots().Last(go => go.name == "Sounds").GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying);
            Assert.Equal(new[] { ("tune", 0.3f), ("ding", 0.6f) }, playing.Select(s => (s.clip.name, s.volume)));
            "DeactiveAudioList".Var(clips).VarEnd<ISoundNotice>("SoundNotice");

            // A newly constructed PlayerLocalData and ProxyGameSettings must read 0.3 and 0.6,
            // which shows the values were saved and not only applied.
            var next = new PlayerLocalData();
            Assert.Equal((0.3f, 0.6f), (next.PlayerInfo.music_vol, next.PlayerInfo.sound_vol));
            var settings = new ProxyGameSettings();
            Assert.Equal((0.3f, 0.6f), (settings.MusicVolume, settings.SoundVolume));
            // Both sliders are set back to 1 so that the saved volumes return to full.
            music.transform.Find("music").GetComponent<Slider>().value = 1f;
            music.transform.Find("effect").GetComponent<Slider>().value = 1f;
        }

        [Fact]
        public void EntriesShowTheMailBadgeOpenTheirPagesOrTheirMessage()
        {
            OpenCenter();
            // Five frames let the mail badge update, and its tips text must then be fully opaque.
            Engine.RunFrames(5);
            var mail = Setting.GetItem<CommonItem>("information", "message_notify");
            Assert.Equal(1f, mail.transform.Find("tips").GetComponent<Text>().color.a);
            var pages = new List<(string block, string item, string page)>
            {
                ("information", "message_notify", "MailPage"), ("share_love", "invite_friends", "AppSharePage"),
                ("share_love", "give_score", "GiveUsScorePage"), ("information", "signin_record", "GrowthRecordPage"),
                ("about_us", "feedback", "FeedbackPage"), ("about_us", "user_privacy", "AgreementPage"),
                ("about_us", "about_littleo", "AboutUsPage")
            };
            foreach (var (block, item, page) in pages)
            {
                // The about-us entries are nested. While the main settings list is visible,
                // about_us is pressed first to show them; after that Setting.Visable is false and
                // the extra press is skipped.
                if (block == "about_us" && Setting.Visable)
                    Press(Setting.GetItem("about_us", "about_us"));
                Press(Setting.GetItem(block, item));
                // The page name is the failure message, so a timeout names the page that did not
                // open.
                Assert.True(Engine.RunUntil(() => IsOpen(page)), page);
                UIService<UIManager>.Instance.ReleaseUI(page);
            }
            // Back from the nested view returns to the settings list. my_english_song then opens
            // no page, only a message box with fixed text.
            App.Click("ParentCenterPage/m_btnGoBack");
            Press(Setting.GetItem("information", "my_english_song"));
            Engine.RunFrames(3);
            Assert.Equal("儿歌作品正在对接中.....", MessageText);
            App.Click("MessageBoxWindow/confirmBtn");
        }

        [Fact]
        public void AboutUsLaysOutItsNestedEntriesAndItsPageShowsTheQRCode()
        {
            OpenCenter();
            // Pressing about_us changes the title and hides the main settings.
            Press(Setting.GetItem("about_us", "about_us"));
            Assert.Equal("关于我们", Root.Find("ParentCenterPage/m_Title").GetComponent<Text>().text);
            Assert.False(Setting.Visable);
            var nested = Setting.GetItem("about_us", "about_us").GetAllOtherItems();
            // Every nested entry becomes visible and is placed directly under the scroll content.
            Assert.All(nested, e => Assert.True(e.IsVisable && e.transform.parent == Root.Find("ParentCenterPage/viewport/content")));
            // The first two nested entries sit at y 300 and y 190.
            Assert.Equal(new[] { 300f, 190f }, nested.Take(2).Select(e => e.Position2D.y));
            // Back restores the settings list and hides the nested entries without closing the
            // center.
            App.Click("ParentCenterPage/m_btnGoBack");
            Assert.True(Setting.Visable && !nested[0].IsVisable);

            Press(Setting.GetItem("about_us", "about_us"));
            Press(Setting.GetItem("about_us", "about_littleo"));
            Assert.True(Engine.RunUntil(() => IsOpen("AboutUsPage")));
            // The QR code image is under the second child of the about page content, and its
            // sprite must be 256 wide.
            var qr = Root.Find("AboutUsPage/m_Content").GetChild(1).Find("m_QRCodeImage").GetComponent<Image>();
            Assert.Equal(256f, qr.sprite.rect.width);
            UIService<UIManager>.Instance.ReleaseUI("AboutUsPage");
        }

        [Fact]
        public void ClearingTheCacheKeepsThePlayersDataAndSigningOutForgetsTheUserBothAskFirst()
        {
            // Login, a learned lesson and resource lists are saved before the center opens. A
            // fresh PlayerLocalData after cleaning can then show what survives: the login and
            // lessons stay, and the resource directories are emptied.
            var player = Singletons<PlayerLocalData>.Instance;
            player.PlayerInfo.access_token = "logged-in";
            player.PlayerInfo.user_id = "u7";
            player.PlayerInfo.learned_lessons.Add(901);
            player.PlayerInfo.res_dirs.Add("AB_Res/res/ui/ui_icons.ab");
            player.PlayerInfo.res_versions.Add("3");
            player.Save();
            OpenCenter();
            // The file in the persistent data path must survive a declined confirm and be deleted
            // by an accepted one.
            string cached = Path.Combine(Application.persistentDataPath, "cached_video.mp4");
            File.WriteAllText(cached, "video");
            Press(Setting.GetItem("information", "clean_catch"));
            Answer(false);
            Assert.True(File.Exists(cached));
            Press(Setting.GetItem("information", "clean_catch"));
            Answer(true);
            Assert.False(File.Exists(cached));
            var next = new PlayerLocalData();
            Assert.True(next.IsLogined);
            Assert.Contains(901, next.PlayerInfo.learned_lessons);
            Assert.Empty(next.PlayerInfo.res_dirs);
            // The added lesson is removed again from the shared player instance.
            player.PlayerInfo.learned_lessons.Remove(901);

            // A confirmed sign-out clears the login and user id and puts the center back in its
            // logged-out layout.
            Press(Setting.GetItem("quit", "sign_out"));
            Answer(true);
            Assert.False(player.IsLogined);
            Assert.Null(player.PlayerInfo.user_id);
            Assert.False(Setting.GetBlock("quit").IsVisable);
            Assert.True(Setting.GetItem("information", "baby_info").transform.Find("m_LoginBg").gameObject.activeSelf);
        }

        [Fact]
        public void RatingBarsSetTheirTextsAndFill()
        {
            OpenCenter();
            var rate = Setting.GetItem<RateItem>("information", "study_rate");
            rate.SetRateTitles(new[] { "Listen", "Speak", "Read", "Write" });
            // From the assertions, the arguments are index, value and total. Bar 1 shows its title
            // with 3 coloured, out of 4, and its fill is 3/4 = 0.75. The call with index 4, past
            // the fourth title, must run without throwing.
            rate.SetRateProgress(1, 3, 4);
            rate.SetRateProgress(4, 1, 4);
            Assert.Equal("Speak <color=#C59DDFFF>3</color>/4", rate.transform.Find("t1").GetComponent<Text>().text);
            Assert.Equal(0.75f, rate.transform.Find("f1").GetComponent<Image>().fillAmount);
        }

        [Fact]
        public void TopBarRulesFollowTheOpenPages()
        {
            OpenCenter();
            // The top bar counts as shown when the main page's m_Topics object is active.
            Func<bool> topics = () => Root.Find("MainestPage/m_Topics").gameObject.activeSelf;
            "SetTopicInChildPage".Var(false).VarEnd<INotice>("Notice", null);
            Assert.True(topics());
            // With false the bar stays shown; with HourDetailedPage open, true hides it.
            UIService<UIManager>.Instance.OpenUI(UIArg.CreateArg("HourDetailedPage", "ui/ui_shop_page.ab"));
            "SetTopicInChildPage".Var(true).VarEnd<INotice>("Notice", null);
            Assert.False(topics());
            UIService<UIManager>.Instance.ReleaseUI("HourDetailedPage");

            // The action passed with each call runs for only one of the two flag values, so the
            // counter ends at 1.
            int ran = 0;
            "SetTopicInParentUnlockPage".Var(false).Var<Action>(() => ran++).VarEnd<INotice>("Notice", null);
            "SetTopicInParentUnlockPage".Var(true).Var<Action>(() => ran++).VarEnd<INotice>("Notice", null);
            Assert.Equal(1, ran);

            "SetTopicInLearnOverWindow".Var(true).VarEnd<INotice>("Notice", null);
            // SetTopicInLearnOverWindow with true leaves the bar shown.
            Assert.True(topics());

            "SetTopicInWechatQRPageToLoginPage".Var(true).Var(false).Var(true).Var(false).Var(false).Var(true).Var(false).VarEnd<INotice>("Notice", null);
            // The seven flags that were sent are read back as a queue in the same order.
            var flags = IOCExtensions.Emit<Queue<bool>>("GetTopicInWechatQRPageToLoginPage", null, "GetWechatQRToLoginPageParamNotice");
            Assert.Equal(new[] { true, false, true, false, false, true, false }, flags);

            App.Click("ParentCenterPage/m_btnGoBack");
            // Leaving the center returns to the main page with the bar shown again.
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("ParentCenterPage") == null && topics()));
        }
    }
}
