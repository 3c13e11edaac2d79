/*
 * Drives one picture book tile in a sliding list. It shows the book's data, lock mask and star
 * rating, and exposes its position and scale through ISlideUnit. A click loads the book's
 * resources, fills the shared header data, dispatches the open notice and plays the click
 * animation; when that animation ends, the close-home notice is dispatched. The tile subscribes to
 * the main-page-open notice only after loading, and ResetItem removes that subscription again.
 * Star ratings are read from PlayerPrefs and refreshed whenever the score update notice arrives.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Managers;

public class PicbookItem : MonoBehaviour, ISlideUnit
{
    public int bookIndex = 1;
    public int bookType = 1;
    /// <summary>
    /// The tile's buttons start disabled. UpdateData decides interactability from the lock state,
    /// and ResetItem re-enables the button component.
    /// </summary>
    public const int LOW = 6;
    public const int HIGH = 12;

    private const int NOTICE_MAIN_OPEN = 2122;
    private const int NOTICE_PICBOOK_CLOSE_HOME = 2123;
    private const int NOTICE_PICBOOK_OPEN = 2133;
    private const int NOTICE_PICBOOK_UPDATE_SCORE = 3211;
    private const int PROXY_PROFILE = 200;
    private const int PROXY_MODULES_DATA = 207;

    public SkeletonGraphic m_BgSkeleton;

    [SerializeField] private PicbookItemAnimation m_ItemAnimation;
    [SerializeField] private PicbookItemDataShower m_PicbookItemDataShower;
    [SerializeField] private Image m_WhitePic;
    [SerializeField] private Button m_selfBtn;
    [SerializeField] private Button m_BuyBtn;
    [SerializeField] private Image[] m_HightStar;
    [SerializeField] private UIEffectGroup m_Effects;

    public bool isSliderSave;
    public int increaseCount;
    public int starCountFromCSV;

    private bool mIsClicked;
    private RectTransform mRectTrans;
    private MaskableGraphic[] mGraphics;
    private ProfileProxy mProfileProxy;

    public void Init(Transform parent, bool isSelectFristOpen)
    {
        m_Effects.Init();
        SelfBtn.enabled = false;

        mRectTrans = this.transform as RectTransform;
        this.transform.SetParent(parent);
        this.gameObject.SetActive(true);
        PlayBgAnimation();
            
        if (isSelectFristOpen)
        {
            // When the tile is part of the selected first opening, it is placed far to the right
            // in world space.
            this.transform.position = Vector3.right * 2000f;
        }
        m_selfBtn.interactable = false;
        m_selfBtn.onClick.AddListener(OnPicClick);
        m_BuyBtn.onClick.AddListener(OnBuyClick);
        NoticeManagerExtensions.AddNotice(NOTICE_PICBOOK_UPDATE_SCORE, OnFlushPicBookScore);
    }

    private void OnMainPageOpen(ref INotice param)
    {
        ResetItem();
    }

    private void OnDestroy()
    {
        m_Effects?.Clean();
        if (m_selfBtn != null)
        {
            m_selfBtn.onClick.RemoveAllListeners();
        }
        m_BuyBtn.onClick.RemoveAllListeners();
        NoticeManagerExtensions.RemoveNotice(NOTICE_MAIN_OPEN, OnMainPageOpen);
        NoticeManagerExtensions.RemoveNotice(NOTICE_PICBOOK_UPDATE_SCORE, OnFlushPicBookScore);
        Utils.Reclaim(m_ItemAnimation);
        Utils.Reclaim(m_PicbookItemDataShower);
        m_Effects = null;
        m_WhitePic = null;
        m_selfBtn = null;
        mRectTrans = null;
        Parent = null;
    }

    /// <summary>
    /// mIsClicked blocks repeated clicks while resources load and animate. Only ResetItem clears
    /// it.
    /// </summary>
    public void OnPicClick()
    {
        if (mIsClicked)
            return;

        mIsClicked = true;
        Debug.Log("当前点击的绘本: " + bookIndex);
        NormalLoadingWidget.Loading();
        Singletons<PicturebookData>.Instance.LoadABRes(bookIndex, PicResLoaded);
    }

    private void PicResLoaded(Jalnera.Framework.Loaders.SimpleLoader loader)
    {
        // The handler detaches itself from the loader so that a later load does not call it again.
        loader.OnLoaded -= PicResLoaded;
        NormalLoadingWidget.Loaded();

        //Main页面响应绘本面板页面打开，由绘本面板发起
        NoticeManagerExtensions.AddNotice(NOTICE_MAIN_OPEN, OnMainPageOpen);

        PicBookHeaderdata _data = ApplicationExtensions.GetDataProxy<ProxyModulesData>(PROXY_MODULES_DATA).SetPicbookData(bookIndex);
        _data.spriteFristPage = m_PicbookItemDataShower.GetTopImage();
        _data.increaseCount = increaseCount;

        NoticeManagerExtensions.Dispatch(NOTICE_PICBOOK_OPEN, false);

        // Raising the parent to the last sibling draws this tile above its neighbours during the
        // click animation.
        transform.parent.SetAsLastSibling();

        m_ItemAnimation.PlayClickAnimation(OnAnimationFinish);
    }

    private void OnBuyClick()
    {
        Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent("从绘本跳转购买课时");

        ViewLoader.CheckUpdateAndOpenView("ui_suggest_buy_page", "SuggestBuyPage");
    }

    public void OnAnimationFinish()
    {
        Debug.Log(" Item OnAnimationFinish");
        NoticeManagerExtensions.Dispatch(NOTICE_PICBOOK_CLOSE_HOME, false);
    }

    //外部调用
    public void ResetItem()
    {
        mIsClicked = false;
        m_selfBtn.enabled = true;
        m_ItemAnimation.PlayResetAnimation();
        NoticeManagerExtensions.RemoveNotice(NOTICE_MAIN_OPEN, OnMainPageOpen);
        Singletons<Tester>.Instance.Log(-1, "Item Reset ");
    }

    /// <summary>
    /// Plays the enter effect, then calls the callback after a 0.1 s FramesTimer.
    /// </summary>
    public void EnterView(Action onFrametimerOver)
    {
        m_Effects.StartEffect("EnterView");
        new FramesTimer(0.1f).Start(onFrametimerOver);
    }

    public void PlayBgAnimation()
    {
            m_BgSkeleton.AnimationState.SetAnimation(0, "dianji", true);
    }
    /// <summary>
    /// Copies index, bonus count, lock state and CSV star maximum from the resource record. It then
    /// recomputes the stars and shows or hides the lock mask to match.
    /// </summary>
    public void UpdateData(PicbookItemRes _itemRes)
    {
        bookIndex = _itemRes.bookIndex;
        increaseCount = _itemRes.increaseCount;

        IsUnLock = _itemRes.isUnLock;
        starCountFromCSV = _itemRes.starCountFormCSV;
        UpdateStarCount();
        m_PicbookItemDataShower.UpDateDatas(ref _itemRes);

        if (_itemRes.isUnLock)
        {
            m_PicbookItemDataShower.HideLockMask();
            m_selfBtn.interactable = true;

        }
        else
        {
            m_PicbookItemDataShower.ShowLockMask();
            m_selfBtn.interactable = false;
        }
    }

    private void UpdateSelfBtnClickHandler(UnityEngine.Events.UnityAction handler)
    {

        m_selfBtn.interactable = true;
        if (m_selfBtn != null)
        {
            m_selfBtn.onClick.RemoveAllListeners();
            m_selfBtn.onClick.AddListener(handler);
        }
    }

    private void OnFlushPicBookScore(ref INotice param)
    {
        UpdateStarCount();
    }

    private void UpdateStarCount()
    {
        // The saved score is read from a PlayerPrefs key built from ProfileProxy.ChildID and
        // bookIndex. A missing key reads as 0, which shows no stars.
        int score = PlayerPrefs.GetInt(ProfileProxy.ChildID + bookIndex);
        Singletons<Tester>.Instance.Log(-1, "warning: 绘本单元：现在绘本评分：" + (bookIndex.ToString() + "  ... 分数： " + score.ToString()));
        ScoreRule(ref score, ref starCountFromCSV);

        ShowStar(m_HightStar.Length, score);
    }

    //连线评分规则
    void ScoreRule(ref int score, ref int maxScore)
    {
        if (score == 0)
        {
            return;
        }
        score = (int)((float)score / (float)maxScore * 10);
        if (score > 7)
        {
            score = 3;
        }
        else if (score < 4)
        {
            score = 1;
        }
        else
        {
            score = 2;
        }
    }

    /// <summary>
    /// starTotal must not exceed m_HightStar.Length. The caller passes that length.
    /// </summary>
    public void ShowStar(int starTotal, int score)
    {
        if (score <= 0)
        {
            for (int i = 0; i < starTotal; i++)
            {
                m_HightStar[i].Visible(false);
            }
            return;
        }
        // For a positive score the first score stars are switched on and the others off.
        for (int i = 0; i < starTotal; i++)
        {
            m_HightStar[i].Visible(i < score);
        }
    }



    #region ISlideUnit
    public bool IsClick { get; set; }
    public bool Visable { get; set; }
    public float RecordPoint { get; set; }
    public Transform Parent { get; set; }
    public Image WhitePic { get { return m_WhitePic; } }
    public Button SelfBtn { get { return m_selfBtn; } }

    public void UpdateState(int index, bool isPositive)
    {
    }

    public Vector3 ItemScale { get { return transform.localScale; } set { transform.localScale = value; } }

    public Vector2 Position2D { get { return mRectTrans.anchoredPosition; } set { mRectTrans.anchoredPosition = value; } }

    /// <summary>
    /// Switches raycast hits on or off for every cached graphic. Nothing happens when no graphics
    /// are cached.
    /// </summary>
    public bool CanRaycast { set { if (mGraphics != null) for (int i = 0; i < mGraphics.Length; i++) mGraphics[i].raycastTarget = value; } }

    /// <summary>
    /// Reads or writes one axis of the anchored position: y when vertical, x otherwise. The other
    /// axis keeps its value.
    /// </summary>
    public float this[bool isVertical] { get { return isVertical ? Position2D.y : Position2D.x; } set { Vector2 pos = Position2D; if (isVertical) { pos.y = value; } else { pos.x = value; } Position2D = pos; } }

    public Vector2 Size { get { return mRectTrans.rect.size; } }
    public bool IsUnLock { get; private set; }

    /// <summary>
    /// The profile proxy is fetched once and cached on first use.
    /// </summary>
    private ProfileProxy ProfileProxy { get { if (mProfileProxy == null) mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(PROXY_PROFILE); return mProfileProxy; } }

    #endregion

    public void Init()
    {


    }
}
