using Jalnera.Framework.Loaders;

namespace Jalnera.Applications.Tools
{
    /// <summary>
    /// Loads a set of bundles (ABNames) and config bundles (configABNames) with one loader: Init
    /// queues them, SetResInMemory keeps the loader (and its bundles) after loading, Update starts
    /// the load when autoStartLoad is set.
    /// </summary>
    public class AssetUpdater
    {
        public string[] ABNames = new string[0];
        public string[] configABNames = new string[0];
        public bool autoStartLoad;

        public SimpleLoader Loader { get; private set; }

        public void Init()
        {
            Loader = new SimpleLoader { IsAutoRelease = true };
            foreach (var name in configABNames)
                Loader.AddConfigUpdate(name, name, false);
            foreach (var name in ABNames)
                Loader.AddABUpdate(name, "", false);
        }

        public void SetResInMemory()
        {
            Loader.IsAutoRelease = false;
        }

        public void Update()
        {
            if (autoStartLoad)
                Loader.StartLoad();
        }
    }
}
