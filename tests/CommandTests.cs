/*
 * Drives the game's command components through notices and checks the state, timing, scene objects
 * and UI they change. Each test's constructor calls App.Start, which builds the launcher only the
 * first time, so all tests share one launcher and read its components' private fields by
 * reflection through Field. Send posts a command number and sub-command to the GameTools
 * controller. Other steps dispatch bare notice numbers, and the tests advance frames through
 * Engine so that frame-driven work has run before each assert.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalnera.Framework.Cores.Notices;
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
    public class CommandTests
    {

        public CommandTests() { App.Start(); }

        /// <summary>
        /// Reads a private instance field by reflection. If the name is not a non-public instance
        /// field of the runtime type, GetField gives null and GetValue throws; if T does not match
        /// the field's type, the cast throws.
        /// </summary>
        static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Posts the notice to the GameTools controller as this command number with this
        /// sub-command.
        /// </summary>
        static void Send(int command, int sub, Notice notice) => notice.Call(ControllerName.GameTools, command, sub);

        [Fact]
        public void AMissionStartsOnNotice2004()
        {
            // The start sub-command alone must leave the mission machine unset; it must appear
            // only after notice 2004 and one frame.
            Send(1001, MissionsCommand.SUB_START_MISSION, new Notice());
            var command = App.Launcher.GetComponent<MissionsCommand>();
            Assert.Null(Field<MissionStateMachine>(command, "mMissionFSM"));
            NoticeManagerExtensions.Dispatch(2004);
            Engine.Frame();
            var machine = Field<MissionStateMachine>(command, "mMissionFSM");
            Assert.Equal(MissionStateMachine.MISSION_START, machine.Current.StateName);
            // A second 2004 must keep the same machine rather than build another.
            NoticeManagerExtensions.Dispatch(2004);
            Assert.Same(machine, Field<MissionStateMachine>(command, "mMissionFSM"));
        }

        [Fact]
        public void TheGameTimerCountsPausesResumesStopsAndResets()
        {
            var time = new GameTimeNotice();
            // Fills the notice with a timestamp, then turns it back into a date, which must be
            // today.
            Send(1032, GameTimeToolCommand.SUB_GET_TIMESTAMP, time);
            Send(1032, GameTimeToolCommand.SUB_GET_TIME_FROM_TIMESTAMP, time);
            Assert.Equal(DateTime.Now.Date, time.datatime.Date);

            // With isResetTime set, the start clears any earlier count. Only the 31 frames before
            // the pause and the 15 after it should count, 46 in all; at 1/30 s a frame that is
            // about 1.533 s, inside the asserted range.
            time.isResetTime = true;
            Send(1032, GameTimeToolCommand.SUB_START_GAMETIMER, time);
            Engine.RunFrames(31);
            var pause = new CommonValueNotice<bool> { Value = true };
            pause.Send(2065);
            Engine.RunFrames(30);
            pause.Value = false;
            pause.Send(2065);
            // Resume is sent twice to check that a repeated resume leaves the count as it is.
            pause.Send(2065);
            Engine.RunFrames(15);
            time.isResetTime = false;
            // With isResetTime false, the used time is reported and kept, truncated to two
            // decimals, so 1.5333 must read 1.53.
            Send(1032, GameTimeToolCommand.SUB_END_GAMETIMER, time);
            Assert.InRange(time.usedTime, 1.5f, 1.6f);
            Assert.Equal(Mathf.Floor(time.usedTime * 100) / 100, time.usedTime);
            // After two ends with reset set, the reported time must be zero.
            time.isResetTime = true;
            Send(1032, GameTimeToolCommand.SUB_END_GAMETIMER, time);
            Send(1032, GameTimeToolCommand.SUB_END_GAMETIMER, time);
            Assert.Equal(0f, time.usedTime);

            var command = App.Launcher.GetComponent<GameTimeToolCommand>();
            float before = Field<float>(command, "mTimeCount");
            // Notice 2012 must make the private counter grow over the next frames.
            NoticeManagerExtensions.Dispatch(2012);
            Engine.RunFrames(3);
            Assert.True(Field<float>(command, "mTimeCount") > before);
        }

        [Fact]
        public void IslandNavigationMovesPlaysAndShows()
        {
            // Builds the island map from the main prefabs bundle; the notice carries its
            // MoveDirector.
            var map = UnityEngine.Object.Instantiate(Singletons<AssetBundlesManager>.Instance.GetAsset<GameObject>("main/main_prefabs.ab", "IslandMap")).GetComponent<MoveDirector>();
            var nav = new NavigationNotice { Director = map, OffsetValue = 1, IsVisableIsland = true };
            Send(1036, FirstNavigationCommand.SUB_INIT_ISLANDS, nav);
            Assert.True(map.IsDaytime);
            // Output captures what the command prints, which must name the background asset.
            string output = App.Output(() => Send(1036, FirstNavigationCommand.SUB_VISABLE_ISLAND, nav));
            Assert.Contains("ui_bg", output);
            var missions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(208);
            // A word set before moving on must be cleared, and the map's collider must stay
            // disabled while the map moves.
            missions.CurrentWord = "apple";
            output = App.Output(() => Send(1036, FirstNavigationCommand.SUB_GO_NEXT_ISLAND, nav));
            Assert.Contains("island_welcome_", output);
            Assert.Null(missions.CurrentWord);
            Assert.False(map.GetComponentInChildren<Collider>().enabled);
            // After 35 frames the map must be at x = -1000.
            Engine.RunFrames(35);
            Assert.Equal(-1000f, map.transform.position.x);
            Assert.Contains("island_welcome_first", App.Output(() => Send(1036, FirstNavigationCommand.SUB_FIRST_START_MOVING, nav)));
            // Continuing must put the current word on the map's text and enable the collider
            // again.
            missions.CurrentWord = "ball";
            Send(1036, FirstNavigationCommand.SUB_CONTINUE_GAME, nav);
            Assert.True(map.GetComponentInChildren<Collider>().enabled);
            Assert.Equal("ball", map.GetComponentInChildren<TextMesh>().text);
            Send(1036, FirstNavigationCommand.SUB_STOP_CURRENT_WELCOM_SOUND, nav);
            Send(1036, FirstNavigationCommand.SUB_EXIT_NAVIGATION, nav);
            Assert.False(map.gameObject.activeSelf);
            // The map is destroyed so it does not stay in the shared world after this test.
            UnityEngine.Object.Destroy(map.gameObject);
        }

        [Fact]
        public void TheEvaluationShowsItsPartsLoadsItsViewsAndClosesWithTheGuide()
        {
            var parts = new List<PartEvluationView>();
            // Registers a listen part and a speak part through the SetPartEvaluation emit, each
            // sent in the notice kind that the third argument names.
            foreach (var name in new[] { "listen", "speak" })
            {
                var part = new GameObject(name).AddComponent<PartEvluationView>();
                part.PartName = name;
                parts.Add(part);
                IOCExtensions.Emit("SetPartEvaluation", part, "GetPartEvaluatingNotice");
            }
            "UpdateEvluationStep".Var(0).VarEnd();
            "UpdateEvluationStep".Var(1).VarEnd();
            // After step 0 and then step 1, only the second part may be active.
            Assert.False(parts[0].gameObject.activeSelf);
            Assert.True(parts[1].gameObject.activeSelf);
            "UpdateEvluationStep".VarEnd();
            // A step sent with no value leaves the shown part as it was.
            Assert.True(parts[1].gameObject.activeSelf);

            // The load call passes a bundle list, an empty list and a callback as var arguments,
            // in that order; the callback sets loaded.
            bool loaded = false;
            "LoadEvaluationUIAsset".Var(new[] { "ui/ui_check_time_out.ab" }).VarEmpty<string[]>().Var<Action<Jalnera.Framework.Loaders.SimpleLoader>>(l => loaded = true).VarEnd();
            Assert.True(Engine.RunUntil(() => loaded));

            // The exit prompt must hide the topics and show the confirm text.
            IOCExtensions.Emit<IUIEventArg>("OpenExitEvaluationPrompt", null, "WhenGoBackNotice");
            Engine.RunFrames(3);
            Assert.False(Root.Find("MainestPage/m_Topics").gameObject.activeSelf);
            Assert.Equal("确定退出测评吗？", Root.Find("MessageBoxWindow/contentText").GetComponent<Text>().text);
            int guide = 0;
            // The guide handler is registered only around the click, so it records just the guide
            // that the confirm sends on notice 2002.
            NoticeDelegate onGuide = (ref INotice n) => guide = ((GuideNotice)n).GuideType;
            Singletons<NoticeManager>.Instance.Register(2002, onGuide);
            App.Click("MessageBoxWindow/confirmBtn");
            Singletons<NoticeManager>.Instance.Unregister(2002, onGuide);
            Assert.Equal(GuideTypes.EvaluationEndGuide, guide);
            Assert.True(Root.Find("MainestPage/m_Topics").gameObject.activeSelf);
            parts.ForEach(p => UnityEngine.Object.Destroy(p.gameObject));
        }
    }
}
