/*
 * Drives the word-card pages end to end, starting from the main screen. OpenCategory restarts the
 * app, forces the main state, opens the word-card home page and then a category's card table. Each
 * test then swipes, clicks and checks the scene, the logged output, the saved player data and the
 * loaded bundles. Table, Slider and Active are shared helpers that reach card items, the scroll
 * view and active flags by their paths under Root.
 */
using System.Linq;
using Jalnera;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class WordCardTests
    {
        /// <summary>
        /// Card items are children of the scroll view named by number, such as Table + "3".
        /// </summary>
        const string Table = "WordCardTablePage/m_ScrollView/";
        static SlideView Slider => Root.Find("WordCardTablePage/m_ScrollView").GetComponent<SlideView>();
        static bool Active(string path) => Root.Find(path).gameObject.activeSelf;

        /// <summary>Opens the word-card home page from the main screen, then a category's first cards.</summary>
        static void OpenCategory(string category, int cards = int.MaxValue)
        {
            // The app restarts for every call, and the wait makes sure that both word-card pages
            // are gone and the main page is active before anything is clicked.
            App.Start();
            AppFSM.StateName = (int)EnumApplicationState.MainestPage;
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("WordCardTablePage") == null && Root.Find("WordHomeCardPage") == null && Active("MainestPage")));
            App.Click("MainestPage/m_Topics/WordsCardPage");
            Assert.True(Engine.RunUntil(() => Root.Find("WordHomeCardPage/buttons/" + category) != null));
            var classify = Root.Find("WordHomeCardPage/classifies/" + category).GetComponent<ClassifyInfoResource>();
            // Trimming classifyList before the category is opened limits the table to its first
            // cards entries, while int.MaxValue keeps them all.
            classify.classifyList = classify.classifyList.Take(cards).ToList();
            App.Click("WordHomeCardPage/buttons/" + category);
            // The wait ends once card item "2" exists, and 30 more frames let the table settle.
            Assert.True(Engine.RunUntil(() => Root.Find(Table + "2") != null));
            Engine.RunFrames(30);
        }

        [Fact]
        public void TheHomePageHidesTheTopBarAndItsBackButtonReturnsToTheMainScreen()
        {
            OpenCategory("Fruit");
            App.Click("WordCardTablePage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => Root.Find("WordHomeCardPage") != null && Active("WordHomeCardPage")));
            // The main screen's topic bar stays hidden while the word-card home page is shown, and
            // it comes back, together with the parent entrance widget, once that page is left.
            Assert.False(Active("MainestPage/m_Topics"));
            App.Click("WordHomeCardPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("WordHomeCardPage") == null));
            Assert.True(Active("MainestPage/m_Topics") && Active("ParentCenterEntranceWidget"));
            App.Click("MainestPage/m_Topics/WordsCardPage");
            Assert.True(Engine.RunUntil(() => Root.Find("WordHomeCardPage") != null && Active("WordHomeCardPage")));
        }

        [Fact]
        public void CardsShowOwnedMaskedLockedAndNewThenNewOnesAreSeenOnClose()
        {
            // Clearing the seen cards makes the new-card markers appear again.
            Singletons<PlayerLocalData>.Instance.PlayerInfo.seen_word_cards.Clear();
            OpenCategory("Fruit");
            // Card 2 is expected to be owned with no mask or lock, card 3 masked but marked new,
            // and card 4 locked; Slide(4) brings the later items into view.
            Assert.False(Active(Table + "2/MaskGround"));
            Assert.False(Active(Table + "2/lockIcon"));
            Assert.True(Active(Table + "3/MaskGround"));
            Slider.Slide(4);
            Assert.True(Active(Table + "3/newIcon"));
            Assert.True(Active(Table + "4/lockIcon"));
            // "peach" is listed as new content until the back click, and the list is empty
            // afterwards, so leaving the table marks the new cards as seen.
            Assert.Contains("peach", ApplicationExtensions.GetDataProxy<ProxyModulesData>(207).GetNewContentData("WordCard"));
            App.Click("WordCardTablePage/m_btnGoBack");
            Assert.Empty(ApplicationExtensions.GetDataProxy<ProxyModulesData>(207).GetNewContentData("WordCard"));
            Assert.True(Engine.RunUntil(() => Root.Find("WordHomeCardPage") != null && Active("WordHomeCardPage") && Root.Find("WordCardTablePage") == null));
        }

        [Fact]
        public void SwipesPlayTheCentreCardOnlyWhenOwnedAndStopAtTheEnds()
        {
            OpenCategory("Fruit");
            // The swipe from 300 to 600 logs no card, while the swipe from 600 to 300 logs
            // banana's audio name without the missing-clip message.
            Assert.DoesNotContain("cardName", App.Output(() => Swipe(300, 600)));
            string output = App.Output(() => Swipe(600, 300));
            Assert.Contains("m_CardAudioName : banana_audio", output);
            Assert.DoesNotContain("No active audio clip", output);
            // Four more swipes reach the end, and the fifth logs the locked message instead of an
            // audio name.
            for (int i = 0; i < 4; i++)
                Swipe(600, 300);
            output = App.Output(() => Swipe(600, 300));
            Assert.Contains("word card is locked !", output);
            Assert.DoesNotContain("m_CardAudioName", output);
            Assert.Contains("arg1 == null", output);
            Assert.False(Active(Table + "4"));
            App.Click("WordCardTablePage/m_btnGoBack");
        }

        [Fact]
        public void TheCardGameNeedsSixOwnedCardsStartsOnceWithThemAndItsBackButtonLeavesIt()
        {
            // With only two Animals cards kept, the game entry button stays hidden.
            OpenCategory("Animals", 2);
            Assert.False(Active("WordCardTablePage/m_EnterWordCardGame"));
            Assert.Equal("dog", Root.Find(Table + "3").GetComponent<WordCardItem>().cardName);
            App.Click("WordCardTablePage/m_btnGoBack");
            OpenCategory("Fruit");
            int ready = 0;
            // The handler counts notices with this id, so a count of 1 shows that the two quick
            // clicks started the game only once.
            NoticeDelegate onReady = (ref INotice n) => ready++;
            Singletons<NoticeManager>.Instance.Register(40002, onReady);
            App.Click("WordCardTablePage/m_EnterWordCardGame");
            App.Click("WordCardTablePage/m_EnterWordCardGame");
            Assert.True(Engine.RunUntil(() => ready > 0 && Root.Find("WordCardTablePage") == null));
            Singletons<NoticeManager>.Instance.Unregister(40002, onReady);
            Engine.RunFrames(5);
            Assert.Equal(1, ready);
            Assert.Null(Root.Find("WordHomeCardPage"));
            // Exactly one active root whose name starts with Game400002 is expected, and its words
            // are the six Fruit cards in order.
            var game = Assert.Single(Engine.Roots(), go => go.name.StartsWith("Game400002") && go.activeSelf).GetComponent<GameFoundation>();
            Assert.Equal(new[] { "apple", "banana", "orange", "grape", "pear", "peach" }, game.curWords);
            App.Click("GameUIComponentWidget/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => Root.Find("WordHomeCardPage") != null && Active("WordHomeCardPage") && Active("MainestPage")));
            // game == null uses Unity's overloaded equality, which is true once the component's
            // object has been destroyed.
            Assert.True(game == null && Root.Find("GameUIComponentWidget") == null);
            string gameBundle = "games/game_400002.ab", widgetBundle = "ui/ui_game_ui_component_widget.ab";
            // Both bundles are expected to be unloaded after the game is left.
            Assert.Null(Singletons<AssetBundlesManager>.Instance.GetAB(ref gameBundle));
            Assert.Null(Singletons<AssetBundlesManager>.Instance.GetAB(ref widgetBundle));
        }
    }
}
