using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A mini-game's view.
    /// </summary>
    public interface IGamePrefab
    {
        GameObject gameObject { get; }
    }
}
