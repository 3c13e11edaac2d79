/*
 * Checks data the game reads and keeps: config tables, letter data, saved player data, localized
 * texts, and two pages that act on them. The constructor starts the shared app and waits until the
 * letter table has loaded, so each test can read it at once. The page tests open views through
 * UIManager and run three frames for them to appear. They then click buttons by their path under
 * the UI root and check which children are active and which callbacks ran.
 */
using System.Collections.Generic;
using Game.UI.Window;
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
    public class DataTests
    {
        public DataTests()
        {
            App.Start();
            Assert.True(Engine.RunUntil(() => Singletons<DataManager>.Instance.GetTabelModel(EnMissionCfg.LetterData) != null));
        }


        [Fact]
        public void ConfigTablesGiveRowsAndCellsAndTheCallersDefault()
        {
            var table = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(208).GetTabelModel(EnMissionCfg.LetterData);
            Assert.Equal("apple", table.Source[0]["letter_name"].str);
            string name = null;
            // GetValue finds the row by its key and the column by name and writes the cell into
            // the ref argument.
            table.GetValue(ref name, "3", "letter_name");
            Assert.Equal("cat", name);
            // With a row key that does not exist, the caller's value, here 8, is left unchanged;
            // row 4 writes its review group, 2.
            int count = 8;
            table.GetValue(ref count, "99", "review_group_id");
            Assert.Equal(8, count);
            table.GetValue(ref count, "4", "review_group_id");
            Assert.Equal(2, count);
        }

        [Fact]
        public void LettersHaveNamesAndReviewGroups()
        {
            var letters = Singletons<AllLettersData>.Instance;
            Assert.Equal("ball", letters.GetLetterData(2).letterName);
            // With the arguments 0, 2, 0 the review list must have the keys 3 and 4, in that
            // order, and key 3 must hold 104 and 105.
            var review = letters.GetReviewList(0, 2, 0);
            Assert.Equal(new List<int> { 3, 4 }, review.Keys);
            Assert.Equal(new List<int> { 104, 105 }, review[3]);
        }

        [Fact]
        public void PlayerDataIsReadBackAtTheNextStartAndTheUserCanBeCleared()
        {
            var data = Singletons<PlayerLocalData>.Instance;
            data.PlayerInfo.access_token = "token-1";
            data.PlayerInfo.music_vol = 0.25f;
            // Save writes to the prefs folder that App.Start set; a new PlayerLocalData reads it
            // back, so the token must make it logged in and the volume must come back as 0.25.
            data.Save();
            var next = new PlayerLocalData();
            Assert.True(next.IsLogined);
            Assert.Equal(0.25f, next.PlayerInfo.music_vol);

            bool cleaned = false;
            // Clearing the user must run the callback and drop the login at the next read, while
            // the music volume stays.
            data.CleanUserInfos(() => cleaned = true);
            Assert.True(cleaned);
            Assert.False(new PlayerLocalData().IsLogined);
            Assert.Equal(0.25f, new PlayerLocalData().PlayerInfo.music_vol);
        }

        [Fact]
        public void TextsAreLocalizedWithTheirFormats()
        {
            // The arguments fill the text's format places in order; a key with no text comes back
            // as the key itself.
            Assert.Equal("第3课获得2颗星", "lesson_star_count".ToLocalsLanguage("3", "2"));
            Assert.Equal("no_such_text", "no_such_text".ToLocalsLanguage());
        }

        [Fact]
        public void NarrationSettingSwapsItsImagesAndTheLanguage()
        {
            UIService<UIManager>.Instance.OpenUI(UIArg.CreateArg("EnglishChineseSettingPage", "ui/english_chinese_setting_page.ab"));
            Engine.RunFrames(3);
            var missions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(208);
            // Each click toggles the narration language and swaps which of the two images is
            // shown.
            App.Click("EnglishChineseSettingPage/btn");
            Assert.False(missions.IsSpeakEnglish);
            Assert.True(Root.Find("EnglishChineseSettingPage/cnImage").gameObject.activeSelf);
            Assert.False(Root.Find("EnglishChineseSettingPage/enImage").gameObject.activeSelf);
            App.Click("EnglishChineseSettingPage/btn");
            Assert.True(missions.IsSpeakEnglish);
            Assert.False(Root.Find("EnglishChineseSettingPage/cnImage").gameObject.activeSelf);
        }

        [Fact]
        public void NoLessonTimeWindowAnswersFreeBuyAndClose()
        {
            var calls = new List<string>();
            // The three callbacks record their calls, so the order in which they ran can be
            // checked at the end.
            var param = NoClassTimeWindowParam.Create("");
            param.FreeClassFunc = () => calls.Add("free");
            param.BuyClassFunc = () => calls.Add("buy");
            param.OnClosePageFunc = () => calls.Add("close");
            var player = Singletons<PlayerLocalData>.Instance.PlayerInfo;
            player.access_token = "token-2";
            UIService<UIManager>.Instance.OpenUI(param);
            Engine.RunFrames(3);
            var window = Root.Find("NoClassTimeWindow");
            // Each free click must reach the free callback; only the click made without a token
            // must also hide the window.
            App.Click("NoClassTimeWindow/freeClassBtn");
            Assert.True(window.gameObject.activeSelf);
            player.access_token = null;
            App.Click("NoClassTimeWindow/freeClassBtn");
            Assert.False(window.gameObject.activeSelf);
            UIService<UIManager>.Instance.OpenUI(param);
            App.Click("NoClassTimeWindow/buyClassBtn");
            Assert.Equal(new[] { "free", "close", "free", "close", "buy" }, calls);

            UIService<UIManager>.Instance.OpenUI(param);
            // While the shares widget is open, CloseHandler must refuse, print a message and keep
            // the window open; once the widget is released, it closes.
            UIService<UIManager>.Instance.OpenUI(UIArg.CreateArg("SharesWidget", "ui/shares_widget.ab"));
            Engine.RunFrames(3);
            var output = App.Output(() => window.GetComponent<NoClassTimeWindow>().CloseHandler());
            Assert.Contains("Can't be close", output);
            Assert.True(window.gameObject.activeSelf);
            UIService<UIManager>.Instance.ReleaseUI("SharesWidget");
            window.GetComponent<NoClassTimeWindow>().CloseHandler();
            Assert.False(window.gameObject.activeSelf);
            // The successful close above makes the sixth call. The buy click on a new window,
            // whose param has no callbacks set, must add none.
            param.Clean();
            UIService<UIManager>.Instance.OpenUI(NoClassTimeWindowParam.Create(""));
            App.Click("NoClassTimeWindow/buyClassBtn");
            Assert.Equal(6, calls.Count);
        }
    }
}
