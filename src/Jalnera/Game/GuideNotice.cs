using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// Starts a guide of that type.
    /// </summary>
    public class GuideNotice : Notice
    {
        public int GuideType;

        protected override void Purge()
        {
            base.Purge();
            GuideType = 0;
        }
    }
}
