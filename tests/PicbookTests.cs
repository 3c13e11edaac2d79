/*
 * Exercises the picture-book select and main pages. Each test's constructor starts the app, goes
 * to the main page, clicks the picture-book topic and waits until the select page's back button is
 * interactable, which the tests treat as the books having entered. Books are addressed by carousel
 * slot, and slot 2 holds the centred book. Swipe moves the carousel, and OpenFirstBook opens the
 * centred book and waits 30 frames. The tests check locks and stars, single opening, auto-play,
 * cleanup when leaving, notice relaying, and how the select page reopens.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using Jalnera;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Framework.Voices;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class PicbookTests
    {
        /// <summary>
        /// Slot paths under the scroll view: slot 2 is the centre, slots 3 and 4 follow it, and
        /// slot 0 is empty at the start.
        /// </summary>
        const string Books = "PicbookSelectPage/m_ScrollView/";
        static bool Active(string path) => Root.Find(path).gameObject.activeSelf;
        static string Text(string path) => Root.Find(path).GetComponent<Text>().text;

        /// <summary>Opens the select page from the main screen and waits for its books to enter.</summary>
        public PicbookTests()
        {
            App.Start();
            AppFSM.StateName = (int)EnumApplicationState.MainestPage;
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("PicbookSelectPage") == null && Root.Find("PicbookMainPage") == null && Active("MainestPage")));
            App.Click("MainestPage/m_Topics/PictureBookPage");
            // The null-conditional gives null while the page is absent, so comparing with true
            // keeps waiting instead of throwing.
            Assert.True(Engine.RunUntil(() => Root.Find("PicbookSelectPage/m_btnGoBack")?.GetComponent<Button>().interactable == true));
        }

        static void OpenFirstBook()
        {
            App.Click(Books + "2/book(Clone)/m_selfBtn");
            Assert.True(Engine.RunUntil(() => UIService<UIManager>.Instance.GetView<PicbookMainPage>("PicbookMainPage", true) != null));
            Engine.RunFrames(30);
        }

        [Fact]
        public void BooksEnterLitCountedStarredAndLockedWithoutVip()
        {
            // At the start the first of six books is centred, fully lit and clickable, and the
            // player has no VIP.
            Assert.Equal("1/6", Text("PicbookSelectPage/m_bookTotal"));
            Assert.Equal(1f, Root.Find(Books + "2/book(Clone)/m_WhitePic").GetComponent<Image>().color.a);
            Assert.True(Root.Find(Books + "2/book(Clone)/m_selfBtn").GetComponent<Button>().isActiveAndEnabled);
            Assert.False(Active(Books + "0"));
            Assert.False(ApplicationExtensions.GetDataProxy<ProfileProxy>(200).HasVipPermissions);

            // Without VIP the book in slot 4 shows a lock mask and slot 3 does not. The buy button
            // under the lock opens the suggest-buy page.
            Assert.True(Active(Books + "4/book(Clone)/m_PicbookItemDataShower/m_LockMask"));
            Assert.False(Active(Books + "3/book(Clone)/m_PicbookItemDataShower/m_LockMask"));
            App.Click(Books + "4/book(Clone)/m_PicbookItemDataShower/m_LockMask/m_BuyBtn");
            Assert.True(Engine.RunUntil(() => Root.Find("SuggestBuyPage") != null));
            UIService<UIManager>.Instance.ReleaseUI("SuggestBuyPage");
        }

        [Fact]
        public void ASwipedInBookIsLitWithItsOwnStarsAndItsBuyButtonOpensOnePage()
        {
            // Book 1 scores 17 of 20 (3 stars), book 2 5 of 20 (1 star); book 2 comes to the centre
            // after book 1 was there.
            string prefs = Path.Combine(System.Environment.GetEnvironmentVariable("GAME_PLAYER_PREFS"), "player_prefs.json");
            // The scores file is written directly, and the player is saved afterwards.
            File.WriteAllText(prefs, "{\"1\": 17, \"2\": 5}");
            Singletons<PlayerLocalData>.Instance.Save();
            // Swiping left and then right brings book 1 back to the centre, where 17 points light
            // all three stars. Swiping left again centres book 2, whose 5 points light one star.
            Swipe(600, 300);
            Swipe(300, 600);
            Assert.Equal(new[] { true, true, true }, new[] { 0, 1, 2 }.Select(i => Active(Books + "2/book(Clone)/stars/" + i)));
            Swipe(600, 300);
            Assert.Equal("2/6", Text("PicbookSelectPage/m_bookTotal"));
            Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(i => Active(Books + "2/book(Clone)/stars/" + i)));
            Assert.Equal(1f, Root.Find(Books + "2/book(Clone)/m_WhitePic").GetComponent<Image>().color.a);
            // The centred book is scaled to 1.153, compared to three decimals.
            Assert.Equal(1.153f, Root.Find(Books + "2/book(Clone)").localScale.x, 3);

            string output = App.Output(() => App.Click(Books + "3/book(Clone)/m_PicbookItemDataShower/m_LockMask/m_BuyBtn"));
            // The log line for the buy button must appear exactly once, so one press leads to one
            // page.
            Assert.Single(output.Split('\n'), line => line.Contains("从绘本跳转购买课时"));
            Assert.True(Engine.RunUntil(() => Root.Find("SuggestBuyPage") != null));
            UIService<UIManager>.Instance.ReleaseUI("SuggestBuyPage");
            // The file is deleted and the player saved again to undo the written scores.
            File.Delete(prefs);
            Singletons<PlayerLocalData>.Instance.Save();
        }

        [Fact]
        public void AnUnlockedBookOpensOnceIntoTheMainPage()
        {
            string output = App.Output(() =>
            {
                App.Click(Books + "2/book(Clone)/m_selfBtn");
                App.Click(Books + "2/book(Clone)/m_selfBtn");
                Assert.True(Engine.RunUntil(() => UIService<UIManager>.Instance.GetView<PicbookMainPage>("PicbookMainPage", true) != null));
            });
            // Two clicks in a row must log the click line once. They must also set book type 1 in
            // module proxy 207 and load the book's pages asset.
            Assert.Single(output.Split('\n'), line => line.Contains("当前点击的绘本: 1"));
            Assert.Equal(1, ApplicationExtensions.GetDataProxy<ProxyModulesData>(207).PicbookData.bookType);
            Assert.NotNull(Singletons<AssetBundlesManager>.Instance.GetAsset<TextAsset>("picbooks/picbook_1.ab", "pages"));
            App.Click("PicbookMainPage/m_btnGoBack");
        }

        [Fact]
        public void AutoPlayTurnsPagesBySwipesAndTimeThenReturns()
        {
            OpenFirstBook();
            int returned = 0;
            // Notice 2131 is counted to detect when auto-play returns.
            NoticeDelegate onReturn = (ref INotice n) => returned++;
            Singletons<NoticeManager>.Instance.Register(2131, onReturn);
            App.Click("PicbookMainPage/m_AutoPlayBtn");
            const string Index = "PicbookMainPage/m_AutoPlay/m_PicPanelCom/m_CardIndex";
            // Auto-play starts on card 1 of 3 with its caption. After 40 frames a left swipe moves
            // to card 2 and a right swipe back to card 1, each within 60 frames.
            Assert.True(Engine.RunUntil(() => Text("PicbookMainPage/m_AutoPlay/m_ConnectHitCard") == "A little seed sleeps in the ground." && Text(Index) == "1/3"));
            Engine.RunFrames(40);
            Swipe(600, 300);
            Assert.True(Engine.RunUntil(() => Text(Index) == "2/3", 60));
            Engine.RunFrames(40);
            Swipe(300, 600);
            Assert.True(Engine.RunUntil(() => Text(Index) == "1/3", 60));
            // Left alone, auto-play reaches card 3 of 3 and sends 2131 within 1000 frames.
            Assert.True(Engine.RunUntil(() => returned > 0, 1000));
            Assert.Equal("3/3", Text(Index));
            Singletons<NoticeManager>.Instance.Unregister(2131, onReturn);
            App.Click("PicbookMainPage/m_btnGoBack");
        }

        [Fact]
        public void TheCaptionsFadeDiesWithItAndLeavingDuringAutoPlayLeavesNoSwipeHandler()
        {
            OpenFirstBook();
            App.Click("PicbookMainPage/m_AutoPlayBtn");
            var caption = Root.Find("PicbookMainPage/m_AutoPlay/m_ConnectHitCard").GetComponent<Text>();
            Assert.True(Engine.RunUntil(() => caption.color.a > 0));
            // DOTween's DOKill returns the number of tweens it killed, so exactly one fade must be
            // running on the caption.
            Assert.Equal(1, caption.DOKill());
            App.Click("PicbookMainPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => Root.Find("PicbookMainPage") == null && Root.Find("PicbookSelectPage/m_btnGoBack")?.GetComponent<Button>().interactable == true));
            // After leaving during auto-play, a swipe and 60 frames on the select page must log
            // nothing containing "Exception".
            Assert.DoesNotContain("Exception", Output(() => { Swipe(600, 300); Engine.RunFrames(60); }));
        }

        [Fact]
        public void ASwipeLeftCentresTheNextBookWhichOpensButNotWhileABookIsOpen()
        {
            Swipe(600, 300);
            Assert.Equal("2/6", Text("PicbookSelectPage/m_bookTotal"));
            App.Click(Books + "2/book(Clone)/m_selfBtn");
            Assert.True(Engine.RunUntil(() => UIService<UIManager>.Instance.GetView<PicbookMainPage>("PicbookMainPage", true) != null));
            Assert.NotNull(Singletons<AssetBundlesManager>.Instance.GetAsset<TextAsset>("picbooks/picbook_2.ab", "pages"));
            // While a book is open a swipe must not move the carousel, so the counter stays at
            // 2/6.
            Swipe(600, 300);
            Assert.Equal("2/6", Text("PicbookSelectPage/m_bookTotal"));
            App.Click("PicbookMainPage/m_btnGoBack");
        }

        [Fact]
        public void VoiceNoticesAreRelayedRetagged()
        {
            // Ids 3301 and 3302 are watched to show that the start and stop voice notices are sent
            // again under these ids, in order.
            var got = new List<int>();
            NoticeDelegate onVoice = (ref INotice n) => got.Add(n.Name);
            Singletons<NoticeManager>.Instance.Register(3301, onVoice);
            Singletons<NoticeManager>.Instance.Register(3302, onVoice);
            "OnPicStartVoice".Var(new VoiceAttributeNotice()).VarEnd();
            "OnPicStopVoice".Var(new VoiceRecordingOverNotice()).VarEnd();
            Assert.Equal(new[] { 3301, 3302 }, got);
            Singletons<NoticeManager>.Instance.Unregister(3301, onVoice);
            Singletons<NoticeManager>.Instance.Unregister(3302, onVoice);

            int code = 0;
            // The container stores the first argument of OnStopAbnormal, so the 7 sent with
            // OnPicStopVoiceAbnormal must arrive there.
            var receiver = new TestContainer("voice").Added();
            receiver.SetAppoint<INotice>(receiver, (ref INotice n) => code = "OnStopAbnormal".GetVar(0), "", "OnStopAbnormal");
            "OnPicStopVoiceAbnormal".Var(7).VarEnd();
            Assert.Equal(7, code);
        }

        [Fact]
        public void LeavingReleasesTheSelectPageWhichReopensAtItsCentreBookAndHidesTheTopBar()
        {
            // The topic bar stays hidden while the select page is open.
            Assert.False(Active("MainestPage/m_Topics"));
            Swipe(600, 300);
            OpenFirstBook();
            App.Click("PicbookMainPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => Root.Find("PicbookSelectPage/m_btnGoBack")?.GetComponent<Button>().interactable == true));
            // Back from a book reopens the select page still centred on book 2.
            Assert.Equal("2/6", Text("PicbookSelectPage/m_bookTotal"));
            App.Click("PicbookSelectPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("PicbookSelectPage") == null));
            Assert.True(Active("MainestPage/m_Topics"));
            // Once the select page is left, the first-open flag is set again, so reopening centres
            // book 1 and hides the bar again.
            Assert.True(ApplicationExtensions.GetDataProxy<ProxyModulesData>(207).IsPicbookSelectFristOpen);
            App.Click("MainestPage/m_Topics/PictureBookPage");
            Assert.True(Engine.RunUntil(() => Root.Find("PicbookSelectPage/m_btnGoBack")?.GetComponent<Button>().interactable == true));
            Assert.Equal("1/6", Text("PicbookSelectPage/m_bookTotal"));
            Assert.Equal("The Little Seed", Text(Books + "2/book(Clone)/m_PicbookItemDataShower/m_BookName"));
            Assert.False(Active("MainestPage/m_Topics"));
        }
    }
}
