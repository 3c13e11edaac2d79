/*
 * Popup page where the player picks a level and then browses that level's lessons, using
 * LessonSliderCtrlComponent for both lists. Init wires notices and observers and fetches the level
 * data, but the level list is built only on the first LESSON_SETTING_CHANGE notification. Clicking
 * a level requests its next lesson, then the level list plays its exit sequence, whose
 * OnExitFinish opens the lessons list through GameUpdater.CallLater. The back-to-level button or
 * notice 3095 reverses this by destroying the lessons view. Closing hands control back to
 * MainestPage and, unless the close comes from DeInitLessonPage, sets the app state machine's next
 * state to Menu.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework;
using Jalnera.Applications.SDK;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class LessonsPage : UIPage, IObserver
    {
        public Button backToLevelBtn;
        [SerializeField] LessonsDecsWidget m_LessonsDecsWidget;
        [SerializeField] Image m_LessonsBg;
        [SerializeField] UIEffectGroup m_Effect;
        [SerializeField] LessonSliderCtrlComponent m_LessonSliderCtrlComponent;
        int mLevel;
        /// <summary>
        /// Blocks further level clicks from the first click until OpenLevelLessonInfo runs after
        /// the level exit sequence.
        /// </summary>
        bool mLevelItemClicked;
        public bool IsOpen { get; private set; }
        public bool IsLoginedButPageOpen { get; private set; }
        public bool IsFromStudyDeinitState { get; private set; }
        /// <summary>
        /// Makes the level slider build happen once per Init/Purge cycle.
        /// </summary>
        bool isLevelSliderInit;
        bool isPurge;
        ProfileProxy mProfile;
        ProxyEnMissions mProxyMissions;
        LessonViewItemData mSelectedLevelItem;
        ProxyEnMissions ProxyEnMissions
        {
            // Both proxies are looked up on first use and cached in their backing fields.
            get { return mProxyMissions ?? (mProxyMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission)); }
        }
        ProfileProxy Profile
        {
            get { return mProfile ?? (mProfile = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile)); }
        }
        List<IItemData> mChangeLevelDataList;
        List<IItemData> mChangeLessonsDataList;

        protected override void Init()
        {
            base.Init ();
            IsFromStudyDeinitState = false;
            m_Effect.Init();
            m_Effect.StartEffect("LevelPageBgEnter");
            backToLevelBtn.onClick.AddListener (OpenChangeLevelPanel);
            // Each notice handler added here is removed in Purge under the same id.
            NoticeManagerExtensions.AddNotice (Consts.N_START_LOGIN, CheckPageOpen);
            NoticeManagerExtensions.AddNotice (3095, FromDecsToLevelPage);
            NoticeManagerExtensions.AddNotice (3201, FromLoginPage);
            NoticeManagerExtensions.AddNotice (3204, ForbiddenSliderHandle);
            Profile.Register(this);
            ProxyEnMissions?.Register(this);
            // Starts with level 1; OnGetNextStep replaces it with the level the player picks.
            IOCExtensions.Emit("SetLessonChooseLevel", 1, "GetIntNotice", "");
            "InitLessonData".Var<ClickLevelItem>(ClickLevelItemCallBack).VarEnd();
            // The level list may already exist from an earlier Init. Notify repeats the same fetch
            // if it is still null.
            if (mChangeLevelDataList == null)
                mChangeLevelDataList = IOCExtensions.Emit<List<IItemData>>("UpdateLevelListData", null, "GetListItemDataNotice", "");
            m_LessonsDecsWidget.Init(this);
        }
        protected override void Purge()
        {
            base.Purge ();
            // isPurge is never cleared in this class, so once purged, the level slider is not
            // built again through Notify.
            isPurge = true;
            if (m_Effect != null)
            {
                m_Effect.Clean();
                m_Effect = null;
            }
            NoticeManagerExtensions.RemoveNotice (Consts.N_START_LOGIN, CheckPageOpen);
            NoticeManagerExtensions.RemoveNotice (3095, FromDecsToLevelPage);
            NoticeManagerExtensions.RemoveNotice (3201, FromLoginPage);
            NoticeManagerExtensions.RemoveNotice (3204, ForbiddenSliderHandle);
            backToLevelBtn.onClick.RemoveAllListeners();
            isLevelSliderInit = false;
            IsOpen = false;
            IsLoginedButPageOpen = false;
        }
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            Singletons<Tester>.Instance.Log(-1, "log: 开始二级导航");
            base.OnOpen(sender, arg);
            IsOpen = true;
            IsFromStudyDeinitState = false;
            m_LessonsDecsWidget.Visible(false);
            // Keeps IsLoginedButPageOpen only while the player is not logged in. A page that saw
            // N_START_LOGIN while open and is reopened after login ends with false.
            IsLoginedButPageOpen &= !PlayerLocalData.Instance.IsLogined;
            "ChangeTopicsWithUI".Var("LessonsPage").VarEnd();
        }

        protected override void BeforePageClose ()
        {
            "ChangeTopicsWithUI".Var("MainestPage").VarEnd();
            // Marks the MainestPage UI agent as open and valid, with its asset bundle name set.
            var uiAgent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem");
            if(uiAgent != null)
            {
                uiAgent.ABName =  Consts.GetUIABName("ui_mainest_page", true);
                uiAgent.IsOpen = true;
                uiAgent.Vaild = true;
            }
            // DeInitLessonPage sets this flag so a close coming from the study flow leaves the
            // state machine's next state unchanged.
            if (!this.IsFromStudyDeinitState)
            {
                FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = (int)AppFSMState.Menu;
            }
            base.BeforePageClose ();
        }
        void OpenChangeLevelPanel()
        {
            // Returns from the lessons list to the level list. LessonsListView is hidden after
            // RevertLessonList has destroyed it, which works because Unity defers destruction to
            // the end of the frame. The lessons background is hidden only after the
            // LevelPageBgEnter effect completes.
            m_LessonsDecsWidget.Visible(false);
            m_LessonsDecsWidget.ResetDecs();
            m_Effect.StartEffect("LevelPageBgEnter",()=>{
                m_LessonsBg.Visible(false); 
            });
            m_LessonSliderCtrlComponent.RevertLessonList();
 			m_LessonSliderCtrlComponent.ResetLevelList();
            m_LessonSliderCtrlComponent.LevelListView.Visible(true);
            m_LessonSliderCtrlComponent.LessonsListView.Visible(false);
            m_btnGoBack.Visible(true);
            backToLevelBtn.Visible(false);
            "ExitViewProcess".Var("mainest").Var("lightMainestBg").VarEnd();
        }

        void ClickLevelItemCallBack(int levelID)
        {
            if (mLevelItemClicked)
                return;
            mLevelItemClicked = true;

            // Clears selected on items up to the matching level, marks the match and unmarks the
            // previous selection. The loop stops at the match. If no level matches,
            // mSelectedLevelItem, and so mLevel, keep the previous selection.
            for (int i = 0, count = mChangeLevelDataList.Count; i < count; i++)
            {
                var data = mChangeLevelDataList[i] as LessonViewItemData;
                data.selected = 0;
                if (data.level == levelID)
                {
                    data.selected = 1;
                    if (mSelectedLevelItem != null)
                        mSelectedLevelItem.selected = 0;
                    mSelectedLevelItem = data;
                    break;
                }
            }
            mLevel = mSelectedLevelItem.level;
            var sdk = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
            sdk.OnEvent("点击Level " + mLevel);
            /// 存储当前关卡ID
            ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)DataProxyType.Modules).CurrentLevelId = mLevel;
            NormalLoadingWidget.Loading();
            "GetNextLesson".Var(mLevel).Var(new NoticeDelegate(OnGetNextStep)).VarEnd();
            m_LessonsDecsWidget.InitLessonSetting();
        }

        void OnGetNextStep(ref INotice param)
        {
            // Removes its own handler so each request's reply is handled once.
            NoticeManagerExtensions.RemoveNotice (LessonDataContainer.NOTICE_NEXT_LESSON, OnGetNextStep);
            NormalLoadingWidget.Loaded();
            IOCExtensions.Emit("SetLessonChooseLevel", mLevel, "GetIntNotice", "");
            IOCExtensions.Appoints<INotice>("UpdateCourseProgress", "Notice", null);
            m_btnGoBack.Visible(false);
            // Set before ExitList so the lessons list opens only after the last level cell has
            // left.
            m_LessonSliderCtrlComponent.OnExitFinish = OpenLevelLessonInfo;
            m_LessonSliderCtrlComponent.ExitList();
            PlayerLocalData.Instance.PlayerInfo.lesson_level_selected = mLevel;
        }
        public void LightMainestBgWhenLessonShow()
        {
            "EnterViewProcess".Var("mainest").Var("lightMainestBg").VarEnd();
        }

        private void OpenLevelLessonInfo()
        {
            // Reads the lesson list for the level stored through SetLessonChooseLevel in
            // OnGetNextStep.
            mChangeLessonsDataList= IOCExtensions.Emit<List<IItemData>>("GetLessonListByLevel", null, "GetListItemDataNotice", "");
            m_LessonsBg.Visible(true);
            // The back button stays disabled until LessonAnimPlayed runs at the end of the lessons
            // enter sequence, so it cannot be used while lessons cells are still entering.
            backToLevelBtn.interactable = false;
            m_Effect.StartEffect("LevelPageBgExit");
            m_LessonSliderCtrlComponent.LessonsListView.Visible(true);
            m_LessonSliderCtrlComponent.LevelListView.Visible(false);
            mLevelItemClicked = false;
            m_btnGoBack.Visible(false);
            backToLevelBtn.Visible(true);
            LightMainestBgWhenLessonShow();
            // The lessons list is built in a later update through CallLater rather than inside
            // this exit callback.
            Singletons<GameUpdater>.Instance.CallLater(LessonSliderComponentReinit);
            m_LessonsDecsWidget.Visible(true);
        }

        void LessonSliderComponentReinit(int frame)
        {
            // Cleared first so that a later lessons exit sequence does not call
            // OpenLevelLessonInfo again.
            m_LessonSliderCtrlComponent.OnExitFinish = null;
            m_LessonSliderCtrlComponent.InitLessonsData(ref mChangeLessonsDataList, LessonAnimPlayed);
        }

        void LessonAnimPlayed()
        {
            backToLevelBtn.interactable = true;
        }

        public void Notify (INotice body = null)
        {
            switch (body.Name)
            {
                case (int)Notification.USER_SWTCH_TOPICS:
                    IOCExtensions.Appoints<INotice>("UpdateCourseProgress", "Notice", null);
                    break;
                case (int)Notification.LESSON_SETTING_CHANGE:
                    // Builds the level slider on the first setting change after Init, unless the
                    // page has been purged, and shows the go-back button with it.
                    if(!isLevelSliderInit && !isPurge)
                    {
                        isLevelSliderInit = true;
                        m_btnGoBack.Visible(true);
                        if (mChangeLevelDataList == null)
                            mChangeLevelDataList = IOCExtensions.Emit<List<IItemData>>("UpdateLevelListData", null, "GetListItemDataNotice", "");
                        m_LessonSliderCtrlComponent.InitLevelData(ref mChangeLevelDataList);

                        "ChangeTopicsWithUI".Var("LessonsPage").VarEnd();
                    }
                    break;
            }
        }

        public void DeInitLessonPage()
        {
            // Set before closing so BeforePageClose skips the switch to the Menu state.
            IsFromStudyDeinitState = true;
            BeforePageClose ();
        }

        public void ReclaimlessonsPage ()
        {
            IsOpen = false;
            IsLoginedButPageOpen = false;
            m_btnGoBack.Visible(false);
            backToLevelBtn.Visible(false);
            ProxyEnMissions?.UnRegister(this);
            Profile?.UnRegister(this);
            // After the observers are unregistered, this page's UI agent is marked for release,
            // with its asset bundle listed for unloading.
            var uiAgent = FinessECS.GetUIAgent<PartsUIAgent>("LessonsPage", "UISystem");
            uiAgent.WillRelease = true;
            uiAgent.ABUnloads = new List<string>() {Consts.GetUIABName("ui_lessons_page", true)};
            uiAgent.Vaild = true;
        }

        void CheckPageOpen(ref INotice param)
        {
            // Records that login started while the page was open; OnOpen drops the flag once the
            // player is logged in.
            if (IsOpen)
                IsLoginedButPageOpen = true;
        }

        void FromLoginPage(ref INotice param)
        {
            BeforePageClose ();
        }

        void FromDecsToLevelPage(ref INotice param)
        {
            OpenChangeLevelPanel();
        }
        public void AllowSlider()
        {
            // Relies on LessonsListView, which stays null until InitLessonsData has created the
            // lessons view; the same holds for ForbiddenSlider and the 3204 handler.
            var slider = m_LessonSliderCtrlComponent.LessonsListView;
            if (slider.IsForbiddenSlide)
            {
                slider.IsForbiddenSlide = false;
            }
        }

        public void ForbiddenSlider()
        {
            m_LessonSliderCtrlComponent.LessonsListView.IsForbiddenSlide = true;
        }
        void ForbiddenSliderHandle(ref INotice param)
        {
            // Same effect as ForbiddenSlider, triggered by notice 3204.
            m_LessonSliderCtrlComponent.LessonsListView.IsForbiddenSlide = true;
        }

        public override UIShowMode PanelShowMode { get { return UIShowMode.PopUp; } }
    }
}
