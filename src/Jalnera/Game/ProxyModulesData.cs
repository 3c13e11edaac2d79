using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    /// <summary>
    /// The data of the app's modules and their config tables.
    /// </summary>
    public class ProxyModulesData : DataProxy
    {
        public ProxyModulesData() : base((int)DataProxyType.Modules)
        {
        }

        /// <summary>
        /// The lesson level the player chose.
        /// </summary>
        public int CurrentLevelId { get; set; }
    }
}
