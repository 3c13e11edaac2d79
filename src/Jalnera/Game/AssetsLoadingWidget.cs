using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The loading screen between two games: it shows for a moment, then runs onLoadComplete (the
    /// next game's load) and closes.
    /// </summary>
    public class AssetsLoadingWidget : UIWindow
    {
        public const float SHOW_TIME = 0.5f;

        public Action onLoadComplete;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            new FramesTimer(SHOW_TIME, 1).Start(() =>
            {
                Close();
                onLoadComplete?.Invoke();
                onLoadComplete = null;
            });
        }
    }
}
