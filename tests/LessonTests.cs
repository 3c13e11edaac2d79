/*
 * Drives the lessons page through its UI. Each test's constructor starts the app and empties the
 * learned-lesson list. It then puts the app state machine on the main screen, waits until that
 * state is current and no lessons page exists, clicks the top-bar entry, and waits until the fifth
 * level cell is built. The tests click level cells, swipe, and query lesson data through IOC
 * events. They assert on locks, titles, learnability flags and slide forbidding. ChooseLevel is
 * the shared step that opens one level's lesson list.
 */
using System.Collections.Generic;
using System.Linq;
using Game.UI.Window;
using Jalnera;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class LessonTests
    {
        /// <summary>
        /// Path prefix for level cells. A cell index from 0 to 4 is appended, then the child path
        /// inside the cell.
        /// </summary>
        const string Levels = "LessonsPage/m_LessonSliderCtrlComponent/m_LevelListView/";
        static LessonsPage Page => UIService<UIManager>.Instance.GetView<LessonsPage>("LessonsPage", true);
        /// <summary>
        /// The property returns the list held in player data, so Clear and AddRange here change
        /// what the lesson list is computed from.
        /// </summary>
        static List<int> Learned => Singletons<PlayerLocalData>.Instance.PlayerInfo.learned_lessons;

        /// <summary>Opens the lessons page from the main screen's top bar.</summary>
        public LessonTests()
        {
            App.Start();
            // The learnability assertions assume nothing is learned at the start, so anything left
            // by an earlier test is cleared.
            Learned.Clear();
            AppFSM.StateName = (int)EnumApplicationState.MainestPage;
            // Waiting for the lessons page to be gone as well as for the state makes the next
            // click land on a fresh main screen.
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("LessonsPage") == null));
            App.Click("MainestPage/m_Topics/StudyingPage");
            // Waiting for cell "4" means all five cells exist before any test indexes them.
            Assert.True(Engine.RunUntil(() => Page != null && Root.Find(Levels + "4") != null));
        }

        /// <summary>
        /// Clicks the cell's button and waits until the lesson slide view exists and is active. It
        /// then runs 30 more frames before callers read its items.
        /// </summary>
        static void ChooseLevel(int index)
        {
            App.Click(Levels + index + "/levelRender(Clone)/m_Button");
            Assert.True(Engine.RunUntil(() => Page.LessonsListView() != null && Page.LessonsListView().gameObject.activeSelf));
            Engine.RunFrames(30);
        }

        [Fact]
        public void LevelsUnlockTheFirstThreeAndATapChoosesOnce()
        {
            // One flag per cell: the m_Lock child is active when that level is locked.
            var locked = Enumerable.Range(0, 5).Select(i => Root.Find(Levels + i + "/levelRender(Clone)/m_Lock").gameObject.activeSelf);
            Assert.Equal(new[] { false, false, false, true, true }, locked);
            // Both clicks are captured in one output. Exactly one matching log line for the second
            // level shows that the second tap is ignored.
            string output = App.Output(() =>
            {
                App.Click(Levels + "1/levelRender(Clone)/m_Button");
                App.Click(Levels + "1/levelRender(Clone)/m_Button");
            });
            Assert.Single(output.Split('\n'), line => line.Contains("点击Level 2"));
            Assert.True(Engine.RunUntil(() => Page.LessonsListView() != null));
            Engine.RunFrames(30);
            // Cell index 1 is the second cell, which shows "Level 2", so the stored selection is
            // the 1-based level number 2.
            Assert.Equal(2, Singletons<PlayerLocalData>.Instance.PlayerInfo.lesson_level_selected);
            Assert.Equal("Lesson 6: Food", Page.LessonsListView().transform.Find("0/lessonRender(Clone)/m_Name").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("Level 2", Root.Find("LessonsPage/m_LessonsDecsWidget/m_Title").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void ASwipeLeftBringsTheNextLevelsUpToTheLast()
        {
            // The first swipe moves the row by one level, so cell 4 goes from Level 5 to Level 6.
            // After the second swipe cell 0 still shows Level 2, so the row stops at the last
            // level.
            Swipe(600, 300);
            Assert.Equal("Level 6", Root.Find(Levels + "4/levelRender(Clone)/m_Title").GetComponent<UnityEngine.UI.Text>().text);
            Swipe(600, 300);
            Assert.Equal("Level 2", Root.Find(Levels + "0/levelRender(Clone)/m_Title").GetComponent<UnityEngine.UI.Text>().text);
        }

        [Fact]
        public void LessonsAreLearnableByProgressUnlockAndTheMaximum()
        {
            // With lessons 1 and 2 learned on level 1, the expected flags are as follows.
            // ShouldLearn is true for lessons 1 to 4. ShouldDirectLearn is true only for the two
            // learned ones. Lesson 3, at index 2, is the current lesson.
            Learned.AddRange(new[] { 1, 2 });
            ChooseLevel(0);
            var lessons = IOCExtensions.Emit<List<IItemData>>("GetLessonListByLevel", null, "GetListItemDataNotice", "").Cast<LessonViewItemData>().ToList();
            Assert.Equal(new[] { true, true, true, true, false }, lessons.Select(l => l.ShouldLearn()));
            Assert.Equal(new[] { true, true, false, false, false }, lessons.Select(l => l.ShouldDirectLearn()));
            Assert.True(lessons[2].IsCurrentLesson());

            // With nothing learned, the first lesson is expected to be a beginner lesson that is
            // learnable without being current.
            Learned.Clear();
            var beginner = IOCExtensions.Emit<List<IItemData>>("GetLessonListByLevel", null, "GetListItemDataNotice", "").Cast<LessonViewItemData>().First();
            Assert.True(beginner.IsBeginnerLesson && !beginner.IsCurrentLesson() && beginner.ShouldLearn());
            // After the chosen level is set to 5 through the event, the fourth lesson is an unlock
            // lesson and is not learnable.
            IOCExtensions.Emit("SetLessonChooseLevel", 5, "GetIntNotice", "");
            var last = IOCExtensions.Emit<List<IItemData>>("GetLessonListByLevel", null, "GetListItemDataNotice", "").Cast<LessonViewItemData>().ToList();
            Assert.True(last[3].IsUnlockLesson);
            Assert.False(last[3].ShouldLearn());
        }

        [Fact]
        public void LessonsGoBackToLevelsAndTheirSlidingCanBeForbidden()
        {
            ChooseLevel(0);
            var list = Page.LessonsListView();
            // After notice 3204 is dispatched, the test expects the list to forbid sliding, and
            // AllowSlider to lift that.
            NoticeManagerExtensions.Dispatch(3204);
            Assert.True(list.IsForbiddenSlide);
            Page.AllowSlider();
            Assert.False(list.IsForbiddenSlide);

            // The back button shows the level cells again and hides itself.
            App.Click("LessonsPage/backToLevelBtn");
            Assert.True(Root.Find(Levels + "0").gameObject.activeInHierarchy);
            Assert.False(Root.Find("LessonsPage/backToLevelBtn").gameObject.activeSelf);
            ChooseLevel(1);
            // With a level chosen, notice 3095 is also expected to bring back the level cells.
            NoticeManagerExtensions.Dispatch(3095);
            Assert.True(Root.Find(Levels + "0").gameObject.activeInHierarchy);
        }

        [Fact]
        public void ClosingThePageReturnsToTheMainScreen()
        {
            // While the lessons page is open, the top bar is hidden.
            Assert.False(Root.Find("MainestPage/m_Topics").gameObject.activeSelf);
            App.Click("LessonsPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => AppFSM.FSM.Current.StateName == (int)EnumApplicationState.MainestPage && Root.Find("LessonsPage") == null));
            Assert.True(Root.Find("MainestPage/m_Topics").gameObject.activeSelf);
        }

        [Fact]
        public void LessonOverWindowHidesTheTopBarAndOnCloseAllowsSlidingAndGoesBack()
        {
            ChooseLevel(0);
            // Sliding is forbidden and the top bar is made visible first. That way the later
            // asserts show that the window itself hides the bar and that closing it re-allows
            // sliding.
            Page.ForbiddenSlider();
            "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice", null);
            bool back = false;
            var param = LearnOverWindowParam.Create("");
            // Records whether closing the window runs the back action.
            param.backAction = () => back = true;
            UIService<UIManager>.Instance.OpenUI(param);
            Engine.RunFrames(3);
            Assert.False(Root.Find("MainestPage/m_Topics").gameObject.activeSelf);
            App.Click("LearnOverWindow/closeBtn");
            Assert.True(back);
            Assert.False(Page.LessonsListView().IsForbiddenSlide);
        }
    }

    static class LessonsPageExtensions
    {
        /// <summary>
        /// Finds the lesson slide view through the first LessonSliderCtrlComponent under the page.
        /// </summary>
        public static SlideView1 LessonsListView(this LessonsPage page) => page.GetComponentInChildren<LessonSliderCtrlComponent>().LessonsListView;
    }
}
