/*
 * Runs a pop-up carousel for choosing a picture book. Init loads the per-book data, creates
 * m_Count slide units that each hold a book item, and hooks the slide view's events. It then
 * starts a chain of entry animations, one book at a time, and only the end of that chain unlocks
 * the buttons and hides the mask. While the user slides, each unit's position across the page sets
 * its alpha, scale and button state, and updates the "n/total" counter. Notices raised elsewhere
 * can stop sliding, open the picture book main page or close this page, and OnDestroy unregisters
 * the same handlers that SetNoticeAndData registers.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Notification;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 画册选择界面管理类
    /// 说明：通过把图片放对滑动组件中来达到仿古公园相册图册滑动效果
    /// 还有高度的自动调整也有问题在SlideView中不能根据间隔自动排序所以这里的图片只能为高度一样的图片
    /// 逻辑依据：ActitityEntry --> 打开ActivityTopic -->判断用户是否解锁画册，如果解锁则打开选择界面-->打开图册列表界面
    ///                                                                              -->未解锁则关闭当前界面
    /// 内存释放逻辑：如果进来的话先选册 ，第一册会占用一个材质和一个模型骨骼相对来讲稍微大些但在移动端基数较小，后面解锁的时候
    /// 会再载入新的材质，模型和骨骼信息，切换图册目前需要再次申请显示图片的显存和模型骨骼信息---材质和资源保存了，同时解除上个与之相关的内存
    /// </summary>
    public class PicbookSelectPage : UIPage
    {

        public override UIShowMode PanelShowMode { get { return UIShowMode.PopUp; } }


        //滑动组件要生成的子物体数量，4用于控制加载和释放中间button的时机
        [SerializeField]
        private int m_Count = 5;

        //切换图册的文字显示
        [SerializeField]
        private Text m_bookTotal;

        //滑动时间曲线
        [SerializeField]
        private AnimationCurve m_Curve;

        //滑动是颜色曲线
        [SerializeField]
        private AnimationCurve m_ColorCurve;

        //滑动组件
        [SerializeField]
        private SlideView m_ScrollView;

        //滑动组件child
        [SerializeField]
        private PicbookViewUnit m_Template;

        //画册item   子物体坐标基本分为-2，-1，0，1，2，一共5个位置，加载顺序从左到右0，1，2，3，4
        [SerializeField]
        private PicbookItem m_BookItem;

        //加载图册过度遮罩
        [SerializeField]
        private Image m_SliderMask;

        //图册选择界面UI表现相关
        [SerializeField]
        private PicSelectPageUIShower m_PicSelectPageUIShower;

        //第一本图册的ID
        private const int START_BOOK_ID = 1;

        //中心的书下标
        private const int CENTER_BOOK_INDEX = 2;
        //颜色阈值范围
        private Vector2 ITEM_COLOR_LIMIT_DATA = new Vector2(0.46f, 0.56f);

        //缩放阈值范围
        private Vector2 ITEM_SCALE_LIMIT_DATA = new Vector2(0.36f, 0.62f);

        //中间item放置，从1开始
        private const float ITEM_SCALE_FACTOR = 1.153f;

        //打开图册时间
        private const float OPEN_PICBOOK_HOME_PAGE_TIME = 0.7f;

        /// <summary>
        /// Index into bookItems of the book whose entry animation is playing. It starts at 0 and is
        /// advanced by OnOneBookEnter until it reaches bookItems.Count.
        /// </summary>
        private int mBookIndex;

        /// <summary>
        /// Set true at setup and when a slide begins, and false when the slide view stops.
        /// </summary>
        private bool canClickMainstBtn;

        private bool mIsCloseFromBackBtn;

        /// <summary>
        /// The page's own RectTransform. Its width turns a unit's x position into a 0–1 factor in
        /// ScaleAndColorItems.
        /// </summary>
        private RectTransform mRect;

        /// <summary>
        /// The book item created at CENTER_BOOK_INDEX. It gets the enlarged, opaque look in Init
        /// and has its button re-enabled when the entry chain ends.
        /// </summary>
        private PicbookItem tempCenterItem;

        /// <summary>
        /// One slide unit per m_Count, passed by ref to InitSlider so that the slide view works on
        /// these instances.
        /// </summary>
        private ISlideUnit[] m_Items;

        private ModelConfigBase mPicbookModuleMainModel;

        private ProxyEnMissions mProxyEnMissions;

        private ProfileProxy mProfileProxy;

        /// <summary>
        /// Kept in the same order as m_Items, so bookItems[i] is the book item inside m_Items[i].
        /// ScaleAndColorItems relies on this pairing.
        /// </summary>
        private List<PicbookItem> bookItems;

        private List<PicbookViewUnit> mSortList;

        /// <summary>
        /// Data for every book. The first m_Count entries seed the units, so the list must hold at
        /// least m_Count items or CreateSlideUnitItem's indexing throws. The whole list is handed
        /// to InitSlider.
        /// </summary>
        private List<PicbookItemRes> mChangeBookDataList;

        /// <summary>
        /// Denominator of the counter text. It defaults to 8 and is replaced by bookPages_count
        /// when the book table is found.
        /// </summary>
        private int mBookCount = 8;

        private int tempCenterIndex = CENTER_BOOK_INDEX;

        /// <summary>
        /// True from OnOpen until OnDestroy or ReclaimPicbookSelecPage clears it. CheckPageOpen
        /// reads it.
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Set by the CheckManageCenterOpen notice while the page is open, and cleared by OnOpen
        /// when the player is logged in.
        /// </summary>
        public bool IsLoginedButPageOpen { get; private set; }

        /// <summary>
        /// True only after DeintPicbookSelecPage. It makes BeforePageClose skip the FSM state
        /// change. OnOpen and Init reset it.
        /// </summary>
        public bool IsFromDeinitState { get; private set; }

        public PicbookSelectPage() { }

        //释放缓存数据等
        void OnDestroy()
        {
            IsOpen = false;
            IsLoginedButPageOpen = false;
            IsFromDeinitState = false;
            m_btnGoBack.onClick.RemoveAllListeners();
            m_ScrollView = null;
            Utils.Reclaim(ref mSortList, true, false);
            Utils.Reclaim(ref m_Items, true, false);
            Utils.Reclaim(ref bookItems, true, false);

            // These five unregistrations mirror the registrations in SetNoticeAndData, so no
            // notice reaches this page after teardown.
            Singletons<NoticeManager>.Instance.Unregister((int)NoticeType.CheckManageCenterOpen, CheckPageOpen);
            Singletons<NoticeManager>.Instance.Unregister((int)NoticeType.OpenPicbookHomePage, CloseSelectPanelUI);
            Singletons<NoticeManager>.Instance.Unregister((int)NoticeType.OpenHomeEntranceButton, OnMainPageOpen);
            Singletons<NoticeManager>.Instance.Unregister((int)NoticeType.InitPicbookHomepage, OnItemClick);
            Singletons<NoticeManager>.Instance.Unregister((int)NoticeType.FromHourShop, FromHourStorePage);
            mChangeBookDataList = null;
            m_Curve = null;
            m_ColorCurve = null;
            m_Template = null;
            m_BookItem = null;
            m_SliderMask = null;
            m_ScrollView = null;
        }

        /// <summary>
        /// Sends the framework's purge through the same teardown that Unity's OnDestroy runs.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();
            OnDestroy();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice", null, false);
            IsFromDeinitState = false;
            // The profile proxy is fetched lazily and shared with FromHourStorePage.
            if (mProfileProxy == null)
            {
                mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)AppDataProxyType.AppProfileProxy);
            }
            // For a player without VIP permissions, the "GetIsVipPlayer" notice is raised.
            if (!mProfileProxy.HasVipPermissions)
            {
                IOCExtensions.Appoints<INotice>("GetIsVipPlayer", "Notice", null);
            }
            // Sliding is allowed again here, because an item click and the open-main-page notices
            // forbid it.
            if (m_ScrollView != null) m_ScrollView.IsForbiddenSlide = false;
            ProxyModulesData tmpData = ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)AppDataProxyType.AppModulesDataProxy);
            PicBookHeaderdata tmpPicData = tmpData.PicbookData;
            // With no current book data the counter shows the first book, for example "1/8".
            // Otherwise it shows the current bookType over mBookCount.
            if (tmpPicData == null)
            {
                m_bookTotal.text = GExtension.Append(START_BOOK_ID.ToString() + "/", mBookCount.ToString()); ;
            }
            else
            {
                m_bookTotal.text = GExtension.Append(tmpPicData.bookType.ToString() + "/", mBookCount.ToString()); ;
            }

            // The first open plays the full select-page entry. Later opens show the top and bottom
            // directly and unlock the back button and hide the mask themselves, because the
            // staggered book entry that normally does this is started only from Init.
            if (tmpData.IsPicbookSelectFristOpen)
            {
                m_PicSelectPageUIShower.SelectPageEnter();
            }
            else
            {
                m_PicSelectPageUIShower.TopEnter();
                m_btnGoBack.interactable = true;
                m_SliderMask.Visible(false);
                m_PicSelectPageUIShower.ShowBottom();
            }
            // Once cleared, later opens take the short path until ReclaimPicbookSelecPage sets the
            // flag true again.
            tmpData.IsPicbookSelectFristOpen = false;
            IsOpen = true;
            if (Singletons<PlayerLocalData>.Instance.IsLogined)
            {
                IsLoginedButPageOpen = false;
            }
        }

        /// <summary>
        /// Marks the MainestPage agent to open with its asset bundle. Unless the close comes
        /// through DeintPicbookSelecPage, it also sets the app FSM's next state to
        /// MainestEntranceState. FromHourStorePage also calls it directly.
        /// </summary>
        protected override void BeforePageClose()
        {
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem");
            if (agent != null)
            {
                agent.ABName = Consts.GetUIABName("ui_mainest_page", true);
                agent.IsOpen = true;
                agent.Vaild = true;
            }
            if (!IsFromDeinitState)
            {
                FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = (int)AppState.MainestEntranceState;
            }
        }

        /// <summary>
        /// Must run before the units are created, because CreateSlideUnitItem reads
        /// mChangeBookDataList. The back button is shown but left non-interactable, and the mask
        /// stays up, until OnOneBookEnter finishes the chain.
        /// </summary>
        void SetNoticeAndData()
        {
            Singletons<NoticeManager>.Instance.Register((int)NoticeType.CheckManageCenterOpen, CheckPageOpen);
            Singletons<NoticeManager>.Instance.Register((int)NoticeType.OpenPicbookHomePage, CloseSelectPanelUI);
            Singletons<NoticeManager>.Instance.Register((int)NoticeType.OpenHomeEntranceButton, OnMainPageOpen);
            Singletons<NoticeManager>.Instance.Register((int)NoticeType.InitPicbookHomepage, OnItemClick);
            Singletons<NoticeManager>.Instance.Register((int)NoticeType.FromHourShop, FromHourStorePage);
            mChangeBookDataList = Singletons<PicturebookData>.Instance.GetListItemData();
            m_btnGoBack.gameObject.SetActive(true);
            m_btnGoBack.interactable = false;
            canClickMainstBtn = true;
            m_SliderMask.Visible(true);
        }

        /// <summary>
        /// Runs on the FromHourShop notice. If the profile now has VIP permissions, the page
        /// prepares to close.
        /// </summary>
        private void FromHourStorePage(ref INotice param)
        {
            if (mProfileProxy == null)
            {
                mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)AppDataProxyType.AppProfileProxy);
            }
            if (mProfileProxy.HasVipPermissions)
            {
                BeforePageClose();
            }
        }
        /// <summary>
        /// Runs on the InitPicbookHomepage notice. It locks the back button, shows the mask,
        /// forbids sliding and plays the select page exit.
        /// </summary>
        private void OnItemClick(ref INotice param)
        {
            m_btnGoBack.interactable = false;
            m_SliderMask.Visible(true);
            if (m_ScrollView != null) m_ScrollView.IsForbiddenSlide = true;
            m_PicSelectPageUIShower.SelectPageExit();
        }

        /// <summary>
        /// 主子物体信息构造
        /// </summary>
        protected override void Init()
        {
            // The order matters here. The data list must load before the units are built, the
            // units must exist before InitSlider receives m_Items, and tempCenterItem is assigned
            // during creation before SetCenterBookItemUI uses it.
            base.Init();
            IsFromDeinitState = false;
            m_PicSelectPageUIShower.Init();
            InitBookCountProxy();
            SetNoticeAndData();
            mRect = transform as RectTransform;
            bookItems = new List<PicbookItem>();
            mSortList = new List<PicbookViewUnit>();
            m_Items = new ISlideUnit[m_Count];
            for (int i = 0; i < m_Count; ++i)
            {
                CreateSlideUnitItem(i);
            }
            AddSliderEvent();
            SetCenterBookItemUI(tempCenterItem);
            // Starts the entry chain at mBookIndex. Each EnterView calls back into OnOneBookEnter,
            // which starts the next book.
            bookItems[mBookIndex].EnterView(OnOneBookEnter);
        }

        /// <summary>
        /// mPicbookModuleMainModel里存储了图册页数，根据图册页数调整适应图册
        /// </summary>
        private void InitBookCountProxy()
        {
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)AppDataProxyType.AppEnglishTeacherDataProxy);
            mPicbookModuleMainModel = mProxyEnMissions.GetTabelModel(PicturebookData.BOOKS);
            if (mPicbookModuleMainModel != null)
            {
                // Overwrites mBookCount with the bookPages_count value stored under key 101. If
                // the table is missing, the default of 8 stays.
                mPicbookModuleMainModel.GetValue(ref mBookCount, 101.ToString(), "bookPages_count");
            }
        }

        /// <summary>
        /// 增加滑动监听
        /// </summary>
        void AddSliderEvent()
        {
            // Without a slide view no slide events are hooked and InitSlider is never called, so
            // the units keep the state set at creation.
            if (m_ScrollView != null)
            {
                m_ScrollView.onBeginSlide += OnSliderStart;
                m_ScrollView.onSliding += ScaleAndColorItems;
                m_ScrollView.onUnitChange += OnChangeData;
                m_ScrollView.onStop += OnSliderStop;
                m_ScrollView.InitSlider(ref m_Items, mChangeBookDataList.ToArray(), false);
            }
        }
        /// <summary>
        /// The slide view calls this when it rebinds a unit to another entry of the data list.
        /// </summary>
        private void OnChangeData(ISlideUnit unit, ISlideData slideData)
        {
            PicbookViewUnit childItem = unit as PicbookViewUnit;
            PicbookItemRes data = slideData as PicbookItemRes;

            // A unit without a book item, or past the ends of the list (no data), gets no data
            // update.
            if (childItem.childItem != null && data != null)
            {
                childItem.childItem.UpdateData(data);
            }
        }

        /// <summary>
        /// Callback for each book's entry animation. With m_Count 5, books 0 to 4 enter in turn,
        /// and the fifth callback raises mBookIndex to 5, which takes the else branch.
        /// </summary>
        private void OnOneBookEnter()
        {
            mBookIndex++;

            if (mBookIndex < bookItems.Count)
            {
                // The next book's button stays disabled while it animates in.
                bookItems[mBookIndex].SelfBtn.enabled = false;
                bookItems[mBookIndex].EnterView(OnOneBookEnter);
            }
            else
            {
                // After every book has entered, locked books get an enabled button and unlocked
                // ones a disabled button, the same rule SetItemColorAndBtnEnable applies
                // off-centre. The centre book is then re-enabled.
                for (int i = 0; i < bookItems.Count; i++)
                {
                    PicbookItem tmp = bookItems[i];
                    if (tmp.IsUnLock)
                    {
                        tmp.SelfBtn.enabled = false;
                    }
                    else
                    {
                        tmp.SelfBtn.enabled = true;
                    }
                }
                tempCenterItem.SelfBtn.enabled = true;

                m_SliderMask.Visible(false);
                m_btnGoBack.interactable = true;
            }
        }


        /// <summary>
        /// 初始化Child
        /// </summary>
        /// <param name="index"></param>
        void CreateSlideUnitItem(int index)
        {
            // Builds one unit and its book item. The unit's name is its index, and the item is
            // initialised with the unit's transform.
            PicbookViewUnit tmpUnit = Instantiate(m_Template);
            tmpUnit.Init();
            mSortList.Add(tmpUnit);
            tmpUnit.name = index.ToString();
            m_Items[index] = tmpUnit;

            PicbookItem tmpitem = Instantiate(m_BookItem);
            tmpitem.Init(tmpUnit.transform, true);

            // The button stays disabled until the entry chain ends. It is made interactable only
            // for unlocked books.
            tmpitem.SelfBtn.enabled = false;
            PicbookItemRes tmpData = mChangeBookDataList[index];
            if (tmpData.isUnLock)
            {
                tmpitem.SelfBtn.interactable = true;
            }
            tmpitem.UpdateData(tmpData);
            tmpUnit.childItem = tmpitem;
            bookItems.Add(tmpitem);
            if (index == CENTER_BOOK_INDEX)
            {
                tempCenterItem = tmpitem;
            }
        }


        /// <summary>
        /// 颜色和大小变化
        /// </summary>
        /// <param name="items"></param>
        void ScaleAndColorItems(ISlideUnit[] items)
        {
            // factor = (width/2 + x) / width maps x = 0
            // to 0.5, the left edge to 0 and the right edge to 1; on a 1000 wide page x = 100
            // gives 0.6.
            float rectWidth = mRect.rect.width;
            Color color = Color.white;
            Color skeleColor = Color.white;
            PicbookItem tmp;
            SlideUnit childRect;
            int count = items.Length;
            for (int i = 0; i < count; ++i)
            {
                // Pairs items[i] with bookItems[i] by index, which holds because both were filled
                // together in CreateSlideUnitItem.
                tmp = bookItems[i];
                childRect = items[i] as PicbookViewUnit;
                // Example on a page 1000 wide: a unit at x = -80 gives factor 0.42. That is
                // outside the colour band (0.46–0.56), so its alpha is 0, but inside the scale
                // band (0.36–0.62), so it is scaled by m_Curve.
                var factor = (rectWidth / 2 + childRect.Position2D.x) / rectWidth;
                SetItemColorAndBtnEnable(factor, ref color, ref skeleColor, ref tmp);
                SetItemScale(factor, ref tmp);
            }
        }

        /// <summary>
        /// 颜色变化
        /// </summary>
        void SetItemColorAndBtnEnable(float val, ref Color color, ref Color skeleColor, ref PicbookItem tmp)
        {
            // On a 1000-wide page the colour band covers x from -40 to 60. Only a unit inside it
            // is faded in through m_ColorCurve, has its button enabled and rewrites the counter
            // with its bookIndex.
            if (val > ITEM_COLOR_LIMIT_DATA.x && val < ITEM_COLOR_LIMIT_DATA.y)
            {
                tmp.SelfBtn.enabled = true;
                color = tmp.WhitePic.color;
                skeleColor = tmp.m_BgSkeleton.color;
                tmp.WhitePic.color = new Color(color.r, color.g, color.b, m_ColorCurve.Evaluate(val));
                tmp.m_BgSkeleton.color = new Color(skeleColor.r, skeleColor.g, skeleColor.b, m_ColorCurve.Evaluate(val));
                m_bookTotal.text = GExtension.Append(tmp.bookIndex.ToString() + "/", mBookCount.ToString()); ;
            }
            else
            {
                // Outside the band, the button stays enabled only for locked books, and both
                // images drop to alpha 0.
                if (tmp.IsUnLock)
                {
                    tmp.SelfBtn.enabled = false;
                }
                else
                {
                    tmp.SelfBtn.enabled = true;
                }
                color = tmp.WhitePic.color;
                skeleColor = tmp.m_BgSkeleton.color;
                tmp.WhitePic.color = new Color(color.r, color.g, color.b, 0);
                tmp.m_BgSkeleton.color = new Color(skeleColor.r, skeleColor.g, skeleColor.b, 0);
            }
        }

        /// <summary>
        /// 尺寸变化
        /// </summary>
        void SetItemScale(float val, ref PicbookItem tmp)
        {
            // On a 1000-wide page the scale band covers x from -140 to 120. Outside it the item
            // returns to scale 1.
            if (val > ITEM_SCALE_LIMIT_DATA.x && val < ITEM_SCALE_LIMIT_DATA.y)
            {
                tmp.ItemScale = m_Curve.Evaluate(val) * Vector3.one;
                // An item closer to the centre than UnitSpace minus half its width is moved to the
                // last sibling, so it is drawn over its neighbours.
                if (Mathf.Abs(tmp.Position2D.x) < (m_ScrollView.UnitSpace - tmp.Size.x / 2))
                {
                    tmp.transform.SetAsLastSibling();
                }
            }
            else
            {
                tmp.ItemScale = Vector3.one;
            }
        }


        /// <summary>
        /// 滑块滑动开始
        /// </summary>
        /// <param name="items"></param>
        void OnSliderStart(ISlideUnit[] items)
        {
            canClickMainstBtn = true;
        }

        /// <summary>
        /// 滑块
        /// </summary>
        void OnSliderStop()
        {
            canClickMainstBtn = false;
        }

        /// <summary>
        /// 设置中间显示的画册UI表现
        /// </summary>
        /// <param name="picbookItem"></param>
        void SetCenterBookItemUI(PicbookItem picbookItem)
        {
            // Gives the centre book its settled look before any slide event: an enabled button,
            // ITEM_SCALE_FACTOR (1.153) scale and full alpha on both images.
            picbookItem.SelfBtn.enabled = true;
            picbookItem.ItemScale = ITEM_SCALE_FACTOR * Vector3.one;
            Color color = picbookItem.WhitePic.color;
            Color skeleColor = picbookItem.m_BgSkeleton.color;
            picbookItem.WhitePic.color = new Color(color.r, color.g, color.b, 1f);
            picbookItem.m_BgSkeleton.color = new Color(skeleColor.r, skeleColor.g, skeleColor.b, 1f);
        }

        #region 用于Choosebook调用
        /// <summary>
        /// 隐藏选择界面，显示图册
        /// </summary>
        /// <param name="param"></param>
        private void CloseSelectPanelUI(ref INotice param)
        {
            // Sliding is frozen before the main page opens. OnOpenPicbookHomePage runs when the
            // view is opened.
            if (m_ScrollView != null) m_ScrollView.IsForbiddenSlide = true;
            ViewLoader.CheckUpdateAndOpenView("ui_picturebook_page", 
                "PicbookMainPage", OnOpenPicbookHomePage, true, null);
        }

        private void OnMainPageOpen(ref INotice param)
        {
            if (m_ScrollView != null) m_ScrollView.IsForbiddenSlide = true;
        }

        private void OnOpenPicbookHomePage(INotice notice)
        {
            // A FramesTimer built with OPEN_PICBOOK_HOME_PAGE_TIME (0.7) dispatches
            // InitPicbookHomedata with false. This page's agent is then made visible and valid.
            new FramesTimer(OPEN_PICBOOK_HOME_PAGE_TIME, 1).Start(() =>
            {
                NoticeManagerExtensions.Dispatch((int)NoticeType.InitPicbookHomedata, false);
            }, null, 1f);
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("PicbookSelectPage", "UISystem");
            if (agent != null)
            {
                agent.IsViewVisible = true;
                agent.Vaild = true;
            }
        }

        /// <summary>
        /// 中途处理选图状态
        /// </summary>
        public void DeintPicbookSelecPage()
        {
            // The flag is set before BeforePageClose so that the FSM transfer is skipped.
            IsFromDeinitState = true;
            BeforePageClose();
        }

        /// <summary>
        /// 释放画册选择界面
        /// </summary>
        public void ReclaimPicbookSelecPage()
        {
            // Restoring the first-open flag makes the next OnOpen play the full entry again. The
            // current book data is reclaimed and the agent is marked for release.
            ProxyModulesData tmpData = ApplicationExtensions.GetDataProxy<ProxyModulesData>((int)AppDataProxyType.AppModulesDataProxy);
            tmpData.IsPicbookSelectFristOpen = true;
            Utils.Reclaim(tmpData.PicbookData);
            IsOpen = false;
            IsLoginedButPageOpen = false;

            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("PicbookSelectPage", "UISystem");
            agent.WillRelease = true;
            agent.Vaild = true;
            "SetTopicsVisible".Var<bool>(true).VarEnd<INotice>("Notice", null, false);
        }
        #endregion

        /// <summary>
        /// 检测当前图册选择界面是否打开
        /// </summary>
        /// <param name="param"></param>
        private void CheckPageOpen(ref INotice param)
        {
            // Records that the page was already open when the CheckManageCenterOpen notice
            // arrived.
            if (IsOpen)
            {
                IsLoginedButPageOpen = true;
            }
        }
    }
}
