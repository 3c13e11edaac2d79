using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The program's start: the object the first scene holds. It makes the framework's singletons and
    /// hands the engine's frames to GameUpdater.
    /// </summary>
    public class GameLauncher : MonoBehaviour
    {
        private void Awake()
        {
            Tester tester = Singletons<Tester>.Instance;
            GameUpdater updater = Singletons<GameUpdater>.Instance;
            tester.Log(-1, "log: Game launcher started.");
        }

        private void Update()
        {
            GameUpdater.Instance.OnUpdate();
        }

        private void LateUpdate()
        {
            GameUpdater.Instance.OnLateUpdate();
        }

        private void FixedUpdate()
        {
            GameUpdater.Instance.OnFixedUpdate();
        }
    }
}
