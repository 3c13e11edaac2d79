using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

        public static void Start()
        {
            if (sLauncher == null)
            {
                Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid()));
                sLauncher = new GameObject("GameLauncher").AddComponent<GameLauncher>();
                Engine.Frame();
            }
        }

        /// <summary>Clicks the button at the path under the UI root, as the player's click does.</summary>
        public static void Click(string path)
        {
            var button = Jalnera.Framework.UI.UIService<Jalnera.Framework.UI.UIManager>.Instance.UIRootTransform.Find(path).GetComponent<UnityEngine.UI.Button>();
            Assert.True(button.isActiveAndEnabled && button.interactable, path);
            button.onClick.Invoke();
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
