using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The games' settings, shared through ComponentSingletons (ComponentName.Setting).
    /// </summary>
    public class GameSettingComponent : MonoBehaviour
    {
        public ClientConfig clientConfig;
    }
}
