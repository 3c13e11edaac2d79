using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// The notice that a played game's result is saved through ("SavePlayedData").
    /// </summary>
    public interface IPlayedData : INotice, IPoolItem
    {
    }
}
