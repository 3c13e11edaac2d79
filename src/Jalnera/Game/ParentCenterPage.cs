/*
 * Hosts the parent-center popup, which consists of a title and a settings view inside a scroll
 * content rect. Init builds the config, initializes the view, sets the title and sizes the content
 * to the view's height. Each open first opens the unlock gate page and subscribes to its back
 * notice. Closing either returns from a sub-view to the main settings view or, once that view is
 * already showing, re-shows topics on a later frame and moves the app state machine back before
 * the page closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Framework.ObjectPool;
using UnityEngine.Events;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public class ParentCenterPage : GameUIPage
    {
        [SerializeField] Text m_Title;
        [SerializeField] RectTransform m_ViewContent;
        [SerializeField] IParentCenter m_ParentSetting;

        ProxyEnMissions proxyEnMissions;

        protected override void BeforePageClose()
        {
            // When the settings view is hidden, a sub-view is showing, so the first close request
            // restores the settings view, its title and the content height and keeps the page
            // open. Only a close request made while the settings view is visible closes the page.
            if (!m_ParentSetting.Visable)
            {
                m_ParentSetting.Visable = true;
                m_Title.text = "个人中心";
                m_ViewContent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, m_ParentSetting.Height);
                return;
            }
            ShowTopicViewsAfterCloseEffect();
            base.BeforePageClose();
        }
        protected override void Init()
        {
            base.Init();
            IParentConfig config = new ParentConfig().Init();
            // The viewport height is taken from the content's parent rect and passed with the
            // content rect so the settings view can size itself.
            m_ParentSetting.Init(config, ((m_ViewContent.parent as RectTransform).rect.height),m_ViewContent);
            m_Title.text = config[config.GetParentContent(2).NameId, LanguageType.Chinese];
            m_ViewContent.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, m_ParentSetting.Height);
            // The subscription is added on each Init. The settings view uses it to replace the
            // page title.
            m_ParentSetting.onSetTitle += (string s) => { m_Title.text = s; };
        }
        void OpenParentUnlockPage()
        {
            // The back notice from the gate page runs ClosePage. ClosePage unsubscribes before
            // closing, so the handler runs only once per open.
            NoticeManagerExtensions.AddNotice(ParentUnlockPage.NOTICE_GATE_BACK, ClosePage);
            IUIEventArg arg = new ParentUnlockArg();
            UIService<UIManager>.Instance.OpenUI(this, arg);
        }
        void ClosePage(ref INotice notice)
        {
            NoticeManagerExtensions.RemoveNotice(ParentUnlockPage.NOTICE_GATE_BACK, ClosePage);
            BeforePageClose();
        }
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // IsOpen is set after base.OnOpen, and CheckEmail runs before the gate page is opened.
            IsOpen = true;
            CheckEmail();
            OpenParentUnlockPage();
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            IsOpen = false;
        }
        protected override void Purge()
        {
            base.Purge();
            // Removes the gate subscription as well, for the case where the back notice never
            // arrived.
            NoticeManagerExtensions.RemoveNotice(ParentUnlockPage.NOTICE_GATE_BACK, ClosePage);
        }
        private void ChangeAppFSMToPrevState()
        {
            AppFSMComponent appFSMCOM = FinessECS.SearchComponent<AppFSMComponent>("appFSM");
            // A back transition is queued as the next state. Any other transition sets the state
            // name directly to the state it came from.
            if (appFSMCOM.IsTransitionBack)
            {
                appFSMCOM.TransferToNextState = appFSMCOM.TransitionFromStateName;
            }
            else
            {
                appFSMCOM.StateName = appFSMCOM.TransitionFromStateName;
            }
        }
        public void CloseCenter()
        {
            BeforePageClose();
        }
        public void CheckEmail()
        {
            (m_ParentSetting as ParentSetting).CheckNewEmail();
        }
        public void ShowTopicViewsAfterCloseEffect()
        {
             // Topic visibility is deferred through GameUpdater.CallLater, while the state machine
             // change happens immediately.
             Singletons<GameUpdater>.Instance.CallLater(ShowTopicNextFram);
            ChangeAppFSMToPrevState();
        }
        private void ShowTopicNextFram(int frame)
        {
            "SetTopicsVisible".Var<bool>(true)
                .VarEnd<INotice>("Notice", null);
        }

        public ProxyEnMissions ProxyEnMissions
        {
            get
            {
                // The proxy is fetched on first access and cached for the page's lifetime.
                if (proxyEnMissions == null)
                    proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission);
                return proxyEnMissions;
            }
        }
        public override UIShowMode PanelShowMode => UIShowMode.PopUp;
    }

}
