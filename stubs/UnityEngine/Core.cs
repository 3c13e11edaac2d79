// Stand-in for Unity's Time, Debug, Application, the serialization attributes and the script
// attributes (CreateAssetMenu, RequireComponent: GameObject.AddComponent honours it). Time moves only
// when Engine runs a frame; Debug writes one line per message (errors to standard error);
// Application's folders are settings (see README: GAME_STREAMING_ASSETS, GAME_PERSISTENT_DATA).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public static class Debug
    {
        static string OneLine(object message) { return (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace("\n", " "); }
        public static void Log(object message) { Console.Out.WriteLine(OneLine(message)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.Out.WriteLine(OneLine(message)); }
        public static void LogError(object message) { Console.Error.WriteLine(OneLine(message)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(OneLine(exception)); }
    }

    public static class Application
    {
        /// <summary>The player's version, as its build settings give it.</summary>
        public static string version { get { return "100"; } }

        /// <summary>No browser here: the URL is logged.</summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static string streamingAssetsPath
        {
            get { return Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS") ?? Path.Combine(RepositoryRoot(), "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA") ?? Path.Combine(Path.GetTempPath(), "game-persistent-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The folder that holds Game.sln, above the running program; else the working folder.</summary>
        static string RepositoryRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Game.sln"))) return dir.FullName;
            return Directory.GetCurrentDirectory();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    /// <summary>Offers the asset type in the editor's Create menu; nothing reads it here.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    /// <summary>The component the type needs on its object; AddComponent adds it first when missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
