/*
 * A notice carrying how many resources will load; Purge sets that count back to zero.
 */
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class LoadingNotice : Notice, ILoadingNotice
    {
        public int ResTotalCount { get; set; }

        protected override void Purge()
        {
            base.Purge();
            ResTotalCount = 0;
        }
    }
}
