using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Jalnera;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The engine stand-in is one static world, so the tests run one at a time, and the app's exit last.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("Game.Tests.ExitLastOrderer", "Game.Tests")]

namespace Game.Tests
{
    public class ExitLastOrderer : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(c => c.DisplayName == "Exit").ThenBy(c => c.DisplayName);
        }
    }

    /// <summary>
    /// The running program as the player starts it: one start object, made once for all tests.
    /// </summary>
    static class App
    {
        static GameLauncher sLauncher;

        public static GameLauncher Launcher => sLauncher;
        public static Transform Root => UIService<UIManager>.Instance.UIRootTransform;
        public static AppFSMComponent AppFSM => FinessECS.SearchComponent<AppFSMComponent>("appFSM");
        public static readonly WechatStandIn Wechat = new WechatStandIn();
        public static readonly AlipayStandIn Alipay = new AlipayStandIn();

        public static void Start()
        {
            if (sLauncher == null)
            {
                string run = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
                Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA", Path.Combine(run, "data"));
                Environment.SetEnvironmentVariable("GAME_PLAYER_PREFS", Path.Combine(run, "prefs"));
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServerStandIn.Start());
                string answers = Path.Combine(Path.GetTempPath(), "game-tests-answers-" + Guid.NewGuid());
                foreach (var file in Directory.GetFiles(GameServerStandIn.AnswersDir, "*.json", SearchOption.AllDirectories))
                {
                    string copy = Path.Combine(answers, Path.GetRelativePath(GameServerStandIn.AnswersDir, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    File.Copy(file, copy);
                }
                GameServerStandIn.AnswersDir = answers;
                foreach (object sdk in new object[] { new TalkingDataStandIn(), Wechat, Alipay, new ApplePayStandIn() })
                    Singletons<Jalnera.Applications.SDK.SDKManager>.Instance.AddSDK(sdk);
                sLauncher = new GameObject("GameLauncher").AddComponent<GameLauncher>();
                Assert.True(Engine.RunUntil(() => UIService<UIManager>.Instance.GetView<MainestPage>("MainestPage", true) != null));
            }
        }

        /// <summary>Clicks the button at the path under the UI root, as the player's click does.</summary>
        public static void Click(string path)
        {
            var button = Root.Find(path).GetComponent<UnityEngine.UI.Button>();
            Assert.True(button.isActiveAndEnabled && button.interactable, path);
            button.onClick.Invoke();
        }

        /// <summary>One finger from fromX to toX, down, moved and up over three frames, as a user swipes.</summary>
        public static void Swipe(float fromX, float toX)
        {
            Input.Touch(new Vector2(fromX, 0), TouchPhase.Began);
            Engine.Frame();
            Input.Touch(new Vector2(toX, 0), TouchPhase.Moved);
            Engine.Frame();
            Input.Touch(new Vector2(toX, 0), TouchPhase.Ended);
            Engine.Frame();
        }

        /// <summary>Runs the action while the server stand-in answers the server action with the JSON.</summary>
        public static void WithAnswer(string serverAction, string json, Action action)
        {
            string file = Path.Combine(GameServerStandIn.AnswersDir, serverAction + ".json");
            string old = File.ReadAllText(file);
            File.WriteAllText(file, json);
            try { action(); }
            finally { File.WriteAllText(file, old); }
        }

        /// <summary>What the player, run as a program of its own on the server stand-in's answers, prints
        /// for the input; it keeps its data in the folder (else a new one), so each run on one folder is
        /// the next start.</summary>
        public static string Play(string folder = null, string input = "tree\nquit\n")
        {
            folder = folder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment.Remove("GAME_SERVER_URL");
            start.Environment["GAME_SERVER_ANSWERS"] = GameServerStandIn.AnswersDir;
            start.Environment["GAME_PERSISTENT_DATA"] = Path.Combine(folder, "data");
            start.Environment["GAME_PLAYER_PREFS"] = Path.Combine(folder, "prefs");
            using var player = Process.Start(start);
            player.StandardInput.Write(input);
            player.StandardInput.Close();
            var errors = player.StandardError.ReadToEndAsync();
            string output = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            return output + errors.Result;
        }

        /// <summary>What the action writes to standard output and standard error.</summary>
        public static string Output(Action action)
        {
            var before = (Console.Out, Console.Error);
            var writer = new StringWriter();
            Console.SetOut(writer);
            Console.SetError(writer);
            try { action(); }
            finally { Console.SetOut(before.Item1); Console.SetError(before.Item2); }
            return writer.ToString();
        }
    }
}
