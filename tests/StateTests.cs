/*
 * Tests the application state machine: notice-driven state changes and view swaps, sub-states, the
 * change callback, transfers that remember the way back, a state that opens its view but cannot be
 * entered, and view processes registered by mapper. Each test starts the app and waits until the
 * IOC containers are finished, because notices are resolved from IOCManager. A screen is reached
 * by writing AppFSM.StateName and waiting until the machine takes the request, which shows as
 * StateName going back to int.MaxValue. Views count as open only when they are active children of
 * the UI root.
 */
using System.Collections.Generic;
using Jalnera;
using Jalnera.Applications.Data;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class StateTests
    {
        /// <summary>
        /// This is the id of the state the machine is in now, while AppFSM.StateName holds a
        /// requested change.
        /// </summary>
        static int CurrentState => AppFSM.FSM.Current.StateName;

        public StateTests()
        {
            App.Start();
            // No frame limit is passed here, and the notice resolved below needs finished
            // containers.
            Assert.True(Engine.RunUntil(() => IOCManager.Instance.IsContainersFinished));
        }

        /// <summary>The open view of that name under the UI root.</summary>
        static GameObject View(string name)
        {
            // A view that exists but is inactive counts as closed and gives null.
            var view = Root.Find(name);
            return view != null && view.gameObject.activeSelf ? view.gameObject : null;
        }

        /// <summary>Goes to the screen and runs the frames its view takes to open.</summary>
        static void GoTo(EnumApplicationState state, string view)
        {
            // Three things must hold in the same frame within 30 frames: the request is used up
            // (int.MaxValue), the machine is in the state, and the view is open.
            AppFSM.StateName = (int)state;
            Assert.True(Engine.RunUntil(() => AppFSM.StateName == int.MaxValue && CurrentState == (int)state && View(view) != null, 30));
        }

        [Fact]
        public void ChangeStateNoticesMoveTheMachineAndSwapTheViews()
        {
            GoTo(EnumApplicationState.MainestPage, "MainestPage");
            // The notice carries the target state id in Value. Sending it with the change-by-id
            // notice moves the machine to StudyingPage, which opens LessonsPage while MainestPage
            // stays under the root.
            var notice = (MissionFSMNotice)IOCManager.Resolve<INotice>("MissionFSMNotice");
            notice.Value = (int)EnumApplicationState.StudyingPage;
            ((INotice)notice).Send((int)ALLNotice.MissionFSMChangeStateById);
            Engine.RunFrames(5);
            Assert.NotNull(View("LessonsPage"));
            Assert.NotNull(Root.Find("MainestPage"));

            // With a sender set, this plain notice does not change the state, as the check right
            // after it shows. With the sender cleared, the same notice moves to WordsCardPage,
            // whose view is WordHomeCardPage, and LessonsPage is removed from the root.
            var plain = new CommonValueNotice<int> { Value = (int)EnumApplicationState.WordsCardPage };
            plain.NoticeSender = new Jalnera.Framework.Loaders.GLoader();
            ((INotice)plain).Send((int)ALLNotice.MissionFSMChangeStateById);
            Assert.Equal((int)EnumApplicationState.StudyingPage, CurrentState);
            plain.NoticeSender = null;
            ((INotice)plain).Send((int)ALLNotice.MissionFSMChangeStateById);
            Engine.RunFrames(5);
            Assert.NotNull(View("WordHomeCardPage"));
            Assert.Null(Root.Find("LessonsPage"));

            // A sub-state can be set through AppFSM.SubStateName or on the current FState itself,
            // and each takes effect within two frames.
            AppFSM.SubStateName = 3;
            Engine.RunFrames(2);
            var current = (FState)AppFSM.FSM.Current;
            Assert.Equal(3, current.SubStateName);
            current.ChangeSubState(4);
            Engine.RunFrames(2);
            Assert.Equal(4, current.SubStateName);

            var changes = new List<int>();
            // The callback receives each state as it is entered, so going to MainestPage and then
            // StudyingPage records 1 and 2.
            AppFSM.OnFSMChanged = state => changes.Add(state.StateName);
            GoTo(EnumApplicationState.MainestPage, "MainestPage");
            GoTo(EnumApplicationState.StudyingPage, "LessonsPage");
            Assert.Equal(new[] { 1, 2 }, changes);
            // Reset so later state changes no longer add to this list.
            AppFSM.OnFSMChanged = null;
        }

        [Fact]
        public void TransferGoesThroughTheTransitionAndRemembersTheWayBack()
        {
            GoTo(EnumApplicationState.MainestPage, "MainestPage");
            // The transfer runs through the transition to PictureBookPage, which shows
            // PicbookSelectPage. It sets the way-back flag and keeps MainestPage as the state it
            // came from.
            AppFSM.TransferToNextState = (int)EnumApplicationState.PictureBookPage;
            Assert.True(Engine.RunUntil(() => View("PicbookSelectPage") != null, 30));
            Assert.True(AppFSM.IsTransitionBack);
            Assert.Equal((int)EnumApplicationState.MainestPage, AppFSM.TransitionFromStateName);

            // The go-back button is only clicked once it becomes interactable, which can take up
            // to 60 frames. The click closes PicbookSelectPage.
            Assert.True(Engine.RunUntil(() => View("PicbookSelectPage").transform.Find("m_btnGoBack").GetComponent<UnityEngine.UI.Button>().interactable, 60));
            App.Click("PicbookSelectPage/m_btnGoBack");
            Assert.True(Engine.RunUntil(() => View("PicbookSelectPage") == null, 30));
            // A plain GoTo clears the way-back flag but leaves TransitionFromStateName at
            // MainestPage.
            GoTo(EnumApplicationState.ParentsCenterPage, "ParentCenterPage");
            Assert.False(AppFSM.IsTransitionBack);
            Assert.Equal((int)EnumApplicationState.MainestPage, AppFSM.TransitionFromStateName);

            // Pressing J opens LessonsPage within 30 frames.
            Input.PressKey(KeyCode.J);
            Assert.True(Engine.RunUntil(() => View("LessonsPage") != null, 30));
        }

        [Fact]
        public void HomeStateOpensItsViewButTheMachineDoesNotEnterIt()
        {
            // A new home state reports itself not valid, yet InitState still opens
            // LittleOHomePage. The view is closed through its UIPanel before the entry check.
            var home = new ApplicationLittleOHomeState();
            Assert.False(home.IsValid);
            home.InitState();
            Assert.True(Engine.RunUntil(() => View("LittleOHomePage") != null, 30));
            View("LittleOHomePage").GetComponent<UIPanel>().Close();

            int before = CurrentState;
            // The machine logs that the state cannot be entered and stays in its current state.
            string output = App.Output(() => AppFSM.FSM.ChangeState((int)EnumApplicationState.LittleOHomePage));
            Assert.Contains("cannot be entered", output);
            Assert.Equal(before, CurrentState);
        }

        [Fact]
        public void ViewProcessesEnterAndExitByMapperAndName()
        {
            // The view process is added to the mapper under its own name, and the mapper is
            // registered under mainest through a string-command chain that VarEnd ends.
            var light = new GameObject("lightMainestBg").AddComponent<ViewProcess>();
            var mapper = new InfosMapper<string, ViewProcessUIInfo>();
            mapper.Add(new ViewProcessUIInfo { name = "lightMainestBg", viewProcess = light });
            "AddViewProcessMapper".Var("mainest").Var(mapper).VarEnd();
            "ExitViewProcess".Var("mainest").Var("lightMainestBg").VarEnd();
            // Exit deactivates the process's GameObject and Enter activates it again.
            Assert.False(light.gameObject.activeSelf);
            "EnterViewProcess".Var("mainest").Var("lightMainestBg").VarEnd();
            Assert.True(light.gameObject.activeSelf);

            // The first removal logs no error. A second removal logs one, and so do exit and enter
            // once the mapper is gone.
            Assert.DoesNotContain("error", App.Output(() => "RemoveViewProcessMapper".Var("mainest").VarEnd()));
            Assert.Contains("error", App.Output(() => "RemoveViewProcessMapper".Var("mainest").VarEnd()));
            Assert.Contains("error: View process is not exist when exiting", App.Output(() => "ExitViewProcess".Var("mainest").Var("lightMainestBg").VarEnd()));
            Assert.Contains("error: View process is not exist when entering", App.Output(() => "EnterViewProcess".Var("mainest").Var("lightMainestBg").VarEnd()));
        }
    }
}
