using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// Sent by an AssetsLoader when a load ends: -1008 loaded, -1009 failed.
    /// </summary>
    public class AssetsLoaderNotice : Notice
    {
        public AssetsLoader Loader { get; private set; }

        public void Reinit(int noticeName, AssetsLoader loader)
        {
            SetNoticeName(noticeName);
            Loader = loader;
        }

        protected override void Purge()
        {
            base.Purge();
            Loader = null;
        }
    }
}
