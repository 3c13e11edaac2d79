/*
 * Shows the open book's cover and sends that book's entries out for auto-play. Init ties the
 * button to AutoPlay and registers the cover notice and auto-play's item notice, and Purge
 * unregisters both notices. The cover and the book number both come from the modules proxy's
 * PicbookData. The entries are read by PicturebookData from that book's loaded bundle.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Notification;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The picture book's main page: the open book's cover, and its auto-play (m_AutoPlay, started
    /// with notice 3084 and the book's entries). Closing it goes back to the select page.
    /// </summary>
    public class PicbookMainPage : UIPage
    {
        public const int NOTICE_AUTO_PLAY = 3084;

        [SerializeField] PicbookAutoPlayCom m_AutoPlay;
        [SerializeField] Button m_AutoPlayBtn;
        [SerializeField] Image m_Cover;

        /// <summary>
        /// Read anew at each use, so it follows whatever book the proxy holds at that moment.
        /// </summary>
        private PicBookHeaderdata Book
        {
            get { return ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)DataProxyType.Modules).PicbookData; }
        }

        protected override void Init()
        {
            base.Init();
            m_AutoPlay.RegisterItemNotice();
            m_AutoPlayBtn.onClick.AddListener(AutoPlay);
            // Purge unregisters this handler with the same notice id.
            Singletons<NoticeManager>.Instance.Register((int)NoticeType.InitPicbookHomedata, OnInitData);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            NoticeManagerExtensions.Dispatch((int)NoticeType.OpenHomeEntranceButton);
        }

        protected override void Purge()
        {
            base.Purge();
            m_AutoPlay.UnRegisterItemNotice();
            Singletons<NoticeManager>.Instance.Unregister((int)NoticeType.InitPicbookHomedata, OnInitData);
        }

        private void OnInitData(ref INotice notice)
        {
            m_Cover.sprite = Book.spriteFristPage;
        }

        private void AutoPlay()
        {
            // The notice comes from a pool; the list is built from the current book's number at
            // the moment of the tap.
            var notice = Pooling<CommonValueNotice<List<PicbookModuleData>>>.From();
            notice.SetValue(Singletons<PicturebookData>.Instance.GetBookPages(Book.bookType));
            notice.Send(NOTICE_AUTO_PLAY);
        }

        /// <summary>
        /// Back to the books: this page goes, the select page opens again.
        /// </summary>
        protected override void BeforePageClose()
        {
            // The select page is closed first, if it is open (?. skips a missing view), then
            // opened anew through ViewLoader, and only then is this page's UI released.
            UIManager manager = UIService<UIManager>.Instance;
            manager.GetView<PicbookSelectPage>()?.Close();
            ViewLoader.CheckUpdateAndOpenView("ui_picbook_select_page", "PicbookSelectPage");
            manager.ReleaseUI("PicbookMainPage");
        }
    }
}
