/*
 * Timeline function block that, on Startup, takes a pooled PlayableFuncBlockNotice and uses it to
 * forward its serialized notice id, itself, the action name and the parameters. The notice then
 * goes back to the pool.
 */
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Timeline;

namespace Jalnera.Game
{
    public class NoticeSenderBlock : FuncBlockBase
    {
        /// <summary>
        /// Defaults to -1 when not set in the inspector, and that value is passed on unchanged.
        /// </summary>
        [SerializeField]
        [PlayableBlockCmd]
        private int m_NoticeName = -1;
        
        public override void Startup(string actionName, Commons.ValueObject[] paramList = null)
        {
            var notice = Pooling<PlayableFuncBlockNotice>.From(null);
            notice.BlockAction(m_NoticeName, this, actionName, paramList);
            // The notice goes back to the pool of PlayableFuncBlockNotice it came from.
            Pooling<PlayableFuncBlockNotice>.To(notice, null);
        }
    }
}
