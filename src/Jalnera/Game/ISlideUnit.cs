using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A reused slot of a slide view.
    /// </summary>
    public interface ISlideUnit
    {
        GameObject gameObject { get; }
        Transform transform { get; }
    }
}
