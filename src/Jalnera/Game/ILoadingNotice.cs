using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// The notice between the version loader and the loading screen: whether the screen got it
    /// (IsRecivedNotice), and how many resources it will show loading.
    /// </summary>
    public interface ILoadingNotice : INotice, IPoolItem
    {
        int ResTotalCount { get; set; }
    }
}
