using Jalnera.Framework.Interfaces;
using System.Collections.Generic;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// A loader of asset bundles by name.
    /// </summary>
    public interface ICommonLoader : IDispose
    {
        void AddABUpdate(string abName, string dynamicLoadName = "", bool isStartLoad = true, bool isLoadAlway = false);
        bool IsAutoRelease { get; set; }
        List<string> LoadedABNames { get; }
    }
}
