using Jalnera.Framework.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// A game's controls over its scene (GameFoundation.OpenGameUI): the back button runs the back
    /// action of its GameUIComponentParam.
    /// </summary>
    public class GameUIComponentWidget : UIPage
    {
        private UnityAction mBackAction;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            mBackAction = (arg as GameUIComponentParam).backAction;
        }

        protected override void BeforePageClose()
        {
            mBackAction.Invoke();
        }
    }
}
