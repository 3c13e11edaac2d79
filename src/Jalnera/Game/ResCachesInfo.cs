using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// The player's records of downloaded resources, as a cache.
    /// </summary>
    public class ResCachesInfo
    {
        private List<string> mPrivRes;

        public ResCachesInfo(List<string> privRes)
        {
            mPrivRes = privRes;
        }

        /// <summary>
        /// Forgets the downloaded resources (their files are being cleared).
        /// </summary>
        public void ResetCachedPrivRes()
        {
            mPrivRes.Clear();
        }
    }
}
