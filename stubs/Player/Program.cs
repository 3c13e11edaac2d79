// The host example: it plays the Unity player's part. It starts the server stand-in (unless
// GAME_SERVER_URL names a server), hands in the SDK stand-ins, creates scene 0's object (the splash
// Slogen, described in scene_0.ab beside the program as the bundle stand-in describes a view) and,
// when scene 1 is loaded, scene 1's object (the game's start, GameLauncher), runs frames, and between
// frames takes commands on standard input:
//   tree           prints the active objects on screen with their texts
//   click <path>   clicks the Button at that path (names separated by '/')
//   swipe left|right  one finger across the screen, through the input stand-in's touches
//   quit           ends the program (so does the end of the input)
// Before each command it runs frames until the game is idle (scene 0 gone, no work in flight), so
// piped input gives the same output on every run.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    const int SettleFrames = 60;
    /// <summary>The centre of a 1920 x 1080 screen, where a swipe begins, and how far it goes.</summary>
    static readonly Vector2 ScreenCentre = new Vector2(960, 540);
    const float SwipeLength = 300;

    static int Main()
    {
        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.Add("quit");
        }) { IsBackground = true };
        reader.Start();

        if (Environment.GetEnvironmentVariable("GAME_SERVER_URL") == null)
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServerStandIn.Start());
        var sdks = Jalnera.Framework.Tools.Singletons<Jalnera.Applications.SDK.SDKManager>.Instance;
        sdks.AddSDK(new TalkingDataStandIn());
        sdks.AddSDK(new WechatStandIn());
        sdks.AddSDK(new AlipayStandIn());
        sdks.AddSDK(new ApplePayStandIn());
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (SceneManager.LoadedScenes.Last() == 1)
                new GameObject("GameLauncher").AddComponent<GameLauncher>();
        };
        var scene0 = UnityWebRequestAssetBundle.GetAssetBundle(Path.Combine(AppContext.BaseDirectory, "scene_0.ab"));
        scene0.SendWebRequest();
        Engine.RunUntil(() => scene0.isDone);
        UnityEngine.Object.Instantiate(DownloadHandlerAssetBundle.GetContent(scene0).LoadAsset<GameObject>("Slogen"));
        while (true)
        {
            if (!commands.TryTake(out var command, 0))
            {
                Engine.Frame();
                Thread.Sleep((int)(Engine.FrameTime * 1000));
                continue;
            }
            Settle();
            command = command.Trim();
            if (command == "quit")
            {
                Engine.Quit();
                return 0;
            }
            if (command == "tree") Console.Write(Tree());
            else if (command.StartsWith("click ")) Click(command.Substring(6).Trim());
            else if (command == "swipe left" || command == "swipe right") Swipe(command == "swipe left" ? -SwipeLength : SwipeLength);
            else if (command.Length > 0) Console.WriteLine("unknown command: " + command);
        }
    }

    /// <summary>Runs frames until scene 0 is gone, no work is in flight and SettleFrames frames went by
    /// without any.</summary>
    static void Settle()
    {
        for (int quiet = 0; quiet < SettleFrames; quiet = Engine.PendingOperations == 0 && !SceneManager.LoadedScenes.Contains(0) ? quiet + 1 : 0)
            Engine.Frame();
    }

    static Transform UIRoot { get { return UIService<UIManager>.Instance.UIRootTransform; } }

    /// <summary>The active objects under the UI root, one a line, indented by depth, with their texts.</summary>
    static string Tree()
    {
        var sb = new StringBuilder();
        for (int i = 0; i < UIRoot.childCount; i++) Print(UIRoot.GetChild(i), 0, sb);
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        if (!t.gameObject.activeSelf) return;
        sb.Append(' ', depth * 2).Append(t.name);
        var text = t.GetComponent<Text>();
        if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text).Append('"');
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth + 1, sb);
    }

    /// <summary>One finger down at the screen's centre, moved by dx over two frames, and up.</summary>
    static void Swipe(float dx)
    {
        Input.Touch(ScreenCentre, TouchPhase.Began);
        Engine.Frame();
        for (int i = 1; i <= 2; i++)
        {
            Input.Touch(ScreenCentre + new Vector2(dx * i / 2, 0), TouchPhase.Moved);
            Engine.Frame();
        }
        Input.Touch(ScreenCentre + new Vector2(dx, 0), TouchPhase.Ended);
        Engine.Frame();
    }

    /// <summary>Clicks the button at the path under the UI root, as a touch would: only an active,
    /// interactable one.</summary>
    static void Click(string path)
    {
        var button = UIRoot.Find(path)?.GetComponent<Button>();
        if (button == null || !button.isActiveAndEnabled || !button.interactable)
            Console.WriteLine("no button to click at " + path);
        else
            button.onClick.Invoke();
    }
}
