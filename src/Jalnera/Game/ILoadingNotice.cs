using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// The notice between the version loader and the loading screen: whether the screen got it,
    /// and how many resources it will show loading.
    /// </summary>
    public interface ILoadingNotice : INotice, IPoolItem
    {
        bool IsRecivedNotice { get; set; }
        int ResTotalCount { get; set; }
    }
}
