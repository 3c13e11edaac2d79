/*
 * The widget hears the loading notice from Init on, asks for it again on open, fills it from the
 * update loader, and shuts down through Finish on either the loaded or the skipped path.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The start-up loading screen. Once up, it asks ResVersionsCommand for its loading notice
    /// (NOTICE_LOADING), answers it with the version loader's count, and closes when that loader has
    /// loaded or its update was skipped, sending NOTICE_RES_UPDATED.
    /// </summary>
    public class LoadingWidget : UIPanel
    {
        public const int NOTICE_LOADING = -1027;
        public const int NOTICE_RES_UPDATED = -1028;

        protected override void Init()
        {
            base.Init();
            // Paired with the Unregister in Finish, so a closed widget no longer answers loading
            // notices.
            Singletons<NoticeManager>.Instance.Register(NOTICE_LOADING, OnLoadingNotice);
            // The skip path: when this appoint fires, SkipAssetsPreUpdate calls Finish without
            // waiting for the loader.
            IOCManager.SetAppoint<IValueHolder<string>>(this, SkipAssetsPreUpdate, "GetStringNotice");
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // The notice may have gone out before this screen was open, so opening asks for it to
            // be sent again so that OnLoadingNotice still receives it.
            new Notice().Call(AppStartContainer.NET_CONTROLLER, 1030, ResVersionsCommand.SUB_IS_LOADING_NOTICE_NEED_RESEND);
        }

        private void OnLoadingNotice(ref INotice notice)
        {
            var loaderNotice = new CommonValueNotice<SimpleLoader>();
            // The loader is read from Value right after Call returns.
            loaderNotice.Call(AppStartContainer.NET_CONTROLLER, 1030, ResVersionsCommand.SUB_GET_RES_UPDATE_LOADER);
            // The cast throws InvalidCastException for any notice that does not implement
            // ILoadingNotice, such as LoadingNotice.
            ILoadingNotice loading = (ILoadingNotice)notice;
            // The total is the size of the loader's asset queue when the notice is answered.
            loading.ResTotalCount = loaderNotice.Value.Assets.QueueSize;
            loading.IsRecivedNotice = true;
            loaderNotice.Value.OnLoaded += OnResLoaded;
        }

        private void SkipAssetsPreUpdate(ref IValueHolder<string> target)
        {
            Finish();
        }

        private void OnResLoaded(SimpleLoader loader)
        {
            Finish();
        }

        private void Finish()
        {
            // Unregistering comes first and the notice goes out last, so listeners of
            // NOTICE_RES_UPDATED hear it only after this screen has closed.
            Singletons<NoticeManager>.Instance.Unregister(NOTICE_LOADING, OnLoadingNotice);
            Close();
            Singletons<NoticeManager>.Instance.SendNotice(NOTICE_RES_UPDATED);
        }
    }
}
