using Jalnera.Commons;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Timeline;

namespace Jalnera.Game
{
    /// <summary>
    /// A timeline function block's action: the block, the action's name and its parameters.
    /// </summary>
    public class PlayableFuncBlockNotice : Notice
    {
        public IPlayableFuncBlock Source;
        public string ActionName;
        public ValueObject[] ParamList;

        /// <summary>
        /// Keeps the action and sends this notice under noticeName on the plain notice path.
        /// </summary>
        public void BlockAction(int noticeName, IPlayableFuncBlock source, string actionName, ValueObject[] paramList)
        {
            Source = source;
            ActionName = actionName;
            ParamList = paramList;
            NoticeManagerExtensions.Send(this, noticeName, false);
        }

        protected override void Purge()
        {
            base.Purge();
            Source = null;
            ActionName = null;
            ParamList = null;
        }
    }
}
