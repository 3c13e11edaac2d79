using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;

namespace Jalnera.Game
{
    /// <summary>
    /// A request for the resources to preload, with what runs once the first batch is loaded.
    /// </summary>
    public interface IPreloadResNotice : IValueHolder<PreloadItem[]>, ICommandParam
    {
        Action<SimpleLoader> OnFirstResLoadCompleted { get; set; }
    }
}
