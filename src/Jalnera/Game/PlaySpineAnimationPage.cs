/*
 * Each time the page opens, plays the skeleton's "animation" clip once on track 0, then subscribes
 * Completed to the animation state's Complete event.
 */
using Jalnera.Framework.UI;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    public partial class PlaySpineAnimationPage : UIPage
    {
        public SkeletonAnimation tmpSpine;
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            PlaySpine();
        }

        void PlaySpine()
        {
            tmpSpine.state.SetAnimation(0, "animation", false);
            tmpSpine.state.Complete += Completed;
        }
    }
}
