using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class LoadingNotice : Notice, ILoadingNotice
    {
        public bool IsRecivedNotice { get; set; }
        public int ResTotalCount { get; set; }

        protected override void Purge()
        {
            base.Purge();
            IsRecivedNotice = false;
            ResTotalCount = 0;
        }
    }
}
