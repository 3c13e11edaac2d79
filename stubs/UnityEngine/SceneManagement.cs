// Stand-in for Unity's UnityEngine.SceneManagement. There are no scene files: a scene is its build
// index, and the first one (0) is loaded from the start. Loading a scene ends at the start of the next
// frame, which tells sceneLoaded; unloading one ends on the next frame too. A load asked for is logged.
// The host reads the loaded scenes in LoadedScenes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene { }

    public static class SceneManager
    {
        static readonly List<int> sLoaded = new List<int> { 0 };
        static readonly List<Action> sDue = new List<Action>();

        static SceneManager()
        {
            Engine.AddFrameHook(() =>
            {
                var due = sDue.ToArray();
                sDue.Clear();
                foreach (var action in due) action();
            });
        }

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The host's view: the build indices of the loaded scenes, in loading order.</summary>
        public static IList<int> LoadedScenes { get { return sLoaded.AsReadOnly(); } }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Debug.Log("SceneManager.LoadScene: " + sceneBuildIndex + " (" + mode + ")");
            sDue.Add(() =>
            {
                if (mode == LoadSceneMode.Single) sLoaded.Clear();
                sLoaded.Add(sceneBuildIndex);
                sceneLoaded?.Invoke(new Scene(), mode);
            });
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            sDue.Add(() =>
            {
                sLoaded.Remove(sceneBuildIndex);
                operation.progress = 1;
                operation.isDone = true;
            });
            return operation;
        }
    }
}
