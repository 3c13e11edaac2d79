/*
 * Runs the picture book auto play mode. A notice delivers the page list, starting at entry 2, and
 * the base panel plays the first book. After that, each page cycles through three steps: fade the
 * bottom caption in and out, play the page audio shortly after, and wait m_PicStopTime before the
 * book slides out left and the next page slides in. A per-update touch check lets a horizontal
 * swipe jump to the next or previous page. Every callback first checks misAutoPlay and tears the
 * mode down when it has been cleared. Paging past either end returns to the main panel through
 * ResetAutoPlay followed by ToMainPanel.
 */
using System.Collections.Generic;
using Jalnera.Framework.Tools;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using UnityEngine.UI;
using DG.Tweening;
using Jalnera.Game;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;

public class PicbookAutoPlayCom : PicbookBase
{  
    #region Data
    private const int NOTICE_UPDATE_CUR_PIC_DATA = 3084;
    private const int NOTICE_SWITCH_PAGE = 2131;

    [Range(0.1f, 2f)]
    [Header("绘本进出时间")]
    [SerializeField] float m_PicInOutTime = 1f;

    [Range(0.1f, 1f)]
    [Header("底部单词动画时间")]
    [SerializeField] float m_TxtEffTime = 0.5f;

    [Range(1f, 4f)]
    [Header("底部单词悬停时间")]
    [SerializeField] float m_BottomShowtime = 2.8f;

    [Range(0f, 4f)]
    [Header("自动播放单词显示时间")]
    [SerializeField] float m_TxtShowTime = 2.8f;

    [Header("文字起始颜色")]
    [SerializeField] Color m_OriginColor = new Color(1f, 1f, 1f, 0f);

    [Header("文字显示颜色")]
    [SerializeField] Color m_TargetColor = new Color(0f, 0f, 0f, 1f);

    [SerializeField]
    private AudioSource m_AudioSource;

    [SerializeField]
    private UIEffectGroup m_Effects;

    /// <summary>
    /// Per-page timers: mTxtTimer holds the caption before it fades out, and mVoicePlayTimer delays
    /// the audio. They are reclaimed through Utils.Reclaim and rebuilt for each page.
    /// </summary>
    public FramesTimer mPicTimer;
    private FramesTimer mTxtTimer;
    private FramesTimer mVoicePlayTimer;

    /// <summary>
    /// Master switch for the auto play chain. Every tween and timer callback checks it and resets
    /// the panel instead of continuing when it is false.
    /// </summary>
    public bool misAutoPlay;
    private bool isWaitingState;

    private Vector2 lastPos;
    private Vector2 currentPos;
    /// <summary>
    /// Direction of the swipe already handled in the current touch. It blocks a second trigger in
    /// the same direction until the touch ends or a new page has entered.
    /// </summary>
    private slideVector currentVector;

    private float timer;
    /// <summary>
    /// Seconds of finger movement gathered before a horizontal move is measured against the 120
    /// pixel swipe threshold.
    /// </summary>
    public float offsetTime = 0.01f;

    /// <summary>
    /// Gates CheckTouch. It is cleared as soon as a swipe fires or a page starts moving, and set
    /// again once a page has entered.
    /// </summary>
    private bool canSlider = true;
    

    List<PicbookModuleData> bookList;
    private PicbookModuleData curPicbookUnit;
    /// <summary>
    /// Position of the current page in bookList. It starts at 2, so entries 0 and 1 are never shown
    /// as pages, and ToMainPanel puts it back to 2.
    /// </summary>
    private int indexInList = 2;
    /// <summary>
    /// One-based page number shown in the "n/total" label. It moves together with indexInList, so
    /// indexInList 4 gives bookIndex 3.
    /// </summary>
    private int bookIndex = 0;

    private enum slideVector
    {
        nullVector,
        left,
        right
    }

    #endregion
    #region LifeCycle
    /// <summary>
    /// Subscribes OnClickAutoPlay to the notice that carries the page list and starts auto play.
    /// </summary>
    public void RegisterItemNotice()
    {
        Singletons<NoticeManager>.Instance.Register(NOTICE_UPDATE_CUR_PIC_DATA, OnClickAutoPlay);
    }

    public void UnRegisterItemNotice()
    {
        Singletons<NoticeManager>.Instance.Unregister(NOTICE_UPDATE_CUR_PIC_DATA, OnClickAutoPlay);
    }

    protected override void Awake()
    {
        base.Awake();
        m_Effects.Init();
    }

    public override void OpenUI()
    {
        base.OpenUI();
        if (m_Effects != null)
        {
            m_Effects.StartEffect("AutoPanelEnter");
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Unregisters the notice again and removes the per-update touch check, so neither fires on
        // a destroyed component.
        Singletons<NoticeManager>.Instance.Unregister(NOTICE_UPDATE_CUR_PIC_DATA, OnClickAutoPlay);
        m_Effects?.Clean();
        m_Effects = null;
        Utils.Reclaim(mPicTimer); mPicTimer = null;
        Utils.Reclaim(mTxtTimer); mTxtTimer = null;
        Utils.Reclaim(mVoicePlayTimer); mVoicePlayTimer = null;
        Singletons<GameUpdater>.Instance.Remove(CheckTouch, "");
        curPicbookUnit = null;
        bookList = null;
    }
    #endregion

    public void ResetItem()
    {
        ResetAutoPlay();
        ToMainPanel();
        m_Panel.SetActive(false);
    }

    /// <summary>
    /// Entry point of auto play. Its notice must be a CommonValueNotice holding a List of
    /// PicbookModuleData.
    /// </summary>
    public void OnClickAutoPlay(ref INotice param)
    {
        CommonValueNotice<List<PicbookModuleData>> notice = param as CommonValueNotice<List<PicbookModuleData>>;
        bookList = notice.Value;
        // The list is read out first, because the notice object is handed back to its pool right
        // after.
        Pooling<CommonValueNotice<List<PicbookModuleData>>>.To(notice, null);

        OpenUI();
        Singletons<GameUpdater>.Instance.Add(CheckTouch, "");
        // The panel is reset with isAutoPlay off and then switched on. RenegeShowText clears
        // misAutoPlay, so the flag is set true again only after the reset.
        m_PicPanelCom.isAutoPlay = false;
        RenegeShowText();
        m_PicPanelCom.Renege();
        m_PicPanelCom.isAutoPlay = true;

        misAutoPlay = true;
        isWaitingState = false;
        if (bookList != null)
        {
            // The page total excludes the two skipped leading entries. For example, a list of 7
            // gives mResCount 5 and pages at indices 2 to 6.
            mResCount = bookList.Count - 2;
            curPicbookUnit = bookList[indexInList];
            bookIndex++;
            curPicbookUnit.index = bookIndex;
            m_TextContent.SetActive(false);
            m_ConnectHitCard.text = curPicbookUnit.cardContent;
        }


        if (misAutoPlay)
        {
            ShowPictext();
            // The panel plays the first book. OnOriginFinish starts the page cycle, and
            // RenegeShowText is handed over as the panel's reset callback.
            m_PicPanelCom.PlayOriginPicbook(curPicbookUnit, mResCount, OnOriginFinish, RenegeShowText);
        }
        else
        {
            m_PicPanelCom.Renege();
            RenegeShowText();
            mResCount = 0;
        }
    }

    /// <summary>
    /// Called when the first book has finished on the panel. It arms the audio delay and the stop
    /// timer for the first page, or tears down if auto play was stopped meanwhile.
    /// </summary>
    private void OnOriginFinish()
    {
        if (misAutoPlay)
        {
            canSlider = true;
            // Audio starts 0.1 s after the caption fade-in. With the default 0.5 s fade,
            // PlayBookAudio runs at about 0.6 s.
            mVoicePlayTimer = new FramesTimer(m_TxtEffTime + 0.1f);
            mVoicePlayTimer.Start(PlayBookAudio);
            ReadyToPlayNext();
        }
        else
        {
            m_PicPanelCom.Renege();
            ResetAutoPlay();
            ToMainPanel();
        }
    }

    #region PicbookText
    /// <summary>
    /// Starts the caption fade-in and, at the same moment, the hold timer. With defaults 0.5 and
    /// 2.8, the caption fades in over 0–0.5 s, stays until 2.8 s, and fades out over 2.8–3.3 s.
    /// </summary>
    void ShowPictext()
    {
        SetColor(m_TargetColor, m_TxtEffTime);
        SetSingleWordHit();
    }

    void SetColor(Color color, float _dua)
    {
        // The tween's target is the caption text, so any DOKill on m_ConnectHitCard also stops
        // this fade.
        DOTween.To(() => { return m_ConnectHitCard.color; }, x => { m_ConnectHitCard.color = x; }, color, _dua).SetTarget(m_ConnectHitCard).OnComplete(OnSetColorFinish);
    }

    void OnSetColorFinish()
    {
        // Stopping auto play kills the fade with the caption's tweens (RenegeShowText); a fade that
        // still ends with auto play stopped resets the caption.
        if (!misAutoPlay)
        {
            RenegeShowText();
        }
    }

    void SetSingleWordHit()
    {
        mTxtTimer = new FramesTimer(m_BottomShowtime);
        mTxtTimer.Start(OnTxtTimeFinish);
    }

    void OnTxtTimeFinish()
    {
        SetColor(m_OriginColor, m_TxtEffTime);
    }

    void RenegeShowText()
    {
        Utils.Reclaim(mTxtTimer);
        // Clearing misAutoPlay here stops the whole auto play chain. RenegeShowTextNoMis resets
        // the caption but keeps auto play running.
        misAutoPlay = false;
        m_ConnectHitCard.DOKill();
        m_ConnectHitCard.color = m_OriginColor;
    }

    /// <summary>
    /// Resets the caption in the same way as RenegeShowText but leaves misAutoPlay set. The swipe
    /// handlers use it so that the page change that follows still runs.
    /// </summary>
    void RenegeShowTextNoMis()
    {
        Utils.Reclaim(mTxtTimer);
        m_ConnectHitCard.DOKill();
        m_ConnectHitCard.color = m_OriginColor;
    }
    #endregion

    #region ToMainPanel
    /// <summary>
    /// Leaves auto play: stops timers, touch input and audio, resets the page position to its
    /// start, plays the exit effect, restores Time.timeScale to 1, and sends the switch-page notice
    /// with true.
    /// </summary>
    void ToMainPanel()
    {
        canSlider = false;
        ResetAllTimer();
        m_PicPanelCom.isAutoPlay = false;
        misAutoPlay = false;
        m_TextContent.SetActive(true);
        RenegeShowText();
        m_PicPanelCom.Renege();
        curPicbookUnit = null;
        indexInList = 2;
        bookIndex = 0;
        Singletons<GameUpdater>.Instance.Remove(CheckTouch, "");
        if (m_AudioSource != null)
        {
            m_AudioSource.Stop();
        }
        m_Effects.StartEffect("AutoPanelExit");
        Time.timeScale = 1;
        Singletons<NoticeManager>.Instance.SendNotice(NOTICE_SWITCH_PAGE, true);
    }

    /// <summary>
    /// Slides the book to world x -40. OnBookToLeftFinish then advances to the next page.
    /// </summary>
    public void BookExitToLeft()
    {
        canSlider = false;
        m_PicPanelCom.m_picBook.transform.DOMoveX(-40, m_PicInOutTime).OnComplete(OnBookToLeftFinish);
    }

    public void BookExitToRight()
    {
        canSlider = false;
        Image image = m_PicPanelCom.m_picBook;
        // On the first page (index 2) there is no previous page, so a backward swipe ends auto
        // play instead of sliding.
        if(indexInList == 2)
        {
            m_PicPanelCom.m_picBook.DOKill();
            RenegeShowText();
            Utils.Reclaim(mPicStopTimer);
            m_PicPanelCom.SetPicToStart();
            ResetAutoPlay();
            ToMainPanel();
            return;
        }
        image.transform.DOMoveX(40, m_PicInOutTime).OnComplete(OnBookToRightFinish);
    }

    /// <summary>
    /// After a slide out to the left, it loads the next page's sprite, text and counter, then
    /// slides the book back in from the start side.
    /// </summary>
    void OnBookToLeftFinish()
    {
        Image image = m_PicPanelCom.m_picBook;
        Text text = m_PicPanelCom.m_CardContent;
        Text CardIndex = m_PicPanelCom.m_CardIndex;
        if (!misAutoPlay)
        {
            Utils.Reclaim(mPicStopTimer);
            Utils.Reclaim(mVoicePlayTimer);
            m_PicPanelCom.Renege();
            RenegeShowText();
            return;
        }

        if (curPicbookUnit != null)
        {
            indexInList++;
            // Past the last page, auto play is reset. BookEnter below still runs, and its
            // completion takes the stopped branch because misAutoPlay is now false.
            if (indexInList >= bookList.Count)
            {
                ResetAutoPlay();
                ToMainPanel();

            }
            else
            {
                curPicbookUnit = bookList[indexInList];
                image.sprite = curPicbookUnit.cardImg;
                text.text = curPicbookUnit.cardContent;
                m_ConnectHitCard.text = curPicbookUnit.cardContent;
                bookIndex++;
                curPicbookUnit.index = bookIndex;
                CardIndex.text = curPicbookUnit.index.ToString() + "/" + mResCount.ToString();
            }

        }
        m_PicPanelCom.SetPicToStart();
        BookEnter();
    }

    /// <summary>
    /// After a slide out to the right, it loads the previous page and brings the book back in from
    /// the end side. indexInList never drops below 2 here, because BookExitToRight handles index 2
    /// itself.
    /// </summary>
    void OnBookToRightFinish()
    {
        Image image = m_PicPanelCom.m_picBook;
        Text text = m_PicPanelCom.m_CardContent;
        Text CardIndex = m_PicPanelCom.m_CardIndex;

        if (!misAutoPlay)
        {
            ResetAllTimer();
            m_PicPanelCom.Renege();
            RenegeShowText();
            return;
        }
        if (curPicbookUnit != null)
        {
            indexInList--;
            if (indexInList >= 2)
            {
                curPicbookUnit = bookList[indexInList];
                image.sprite = curPicbookUnit.cardImg;
                text.text = curPicbookUnit.cardContent;
                m_ConnectHitCard.text = curPicbookUnit.cardContent;
                bookIndex--;
                curPicbookUnit.index = bookIndex;
                CardIndex.text = curPicbookUnit.index.ToString() + "/" + mResCount.ToString();
            }
        }
        m_PicPanelCom.SetPicToEnd();
        BookEnter();
    }
    #endregion

    /// <summary>
    /// Plays the current page's clip, stopping any clip still playing. Guide pages and pages with
    /// no clip stay silent.
    /// </summary>
    void PlayBookAudio()
    {
        if(curPicbookUnit == null)
        {
            return;
        }

        if (curPicbookUnit.contentType != ContentType.Guide && curPicbookUnit.audioClip != null) 
        {
            if(m_AudioSource != null)
            {
                if (m_AudioSource.isPlaying)
                {
                    m_AudioSource.Stop();
                }
                m_AudioSource.clip = curPicbookUnit.audioClip;
                m_AudioSource.Play();
            }
        }
    }

    /// <summary>
    /// Slides the book to the x value of the centre marker's anchored position over m_PicInOutTime.
    /// </summary>
    public void BookEnter()
    {
        Image image = m_PicPanelCom.m_picBook;
        float toPositionX = m_PicPanelCom.m_CenterPos.anchoredPosition.x;
        image.transform.DOMoveX(toPositionX, m_PicInOutTime).OnComplete(OnBookEnterFinish);
    }

    /// <summary>
    /// A page has arrived at the centre. The next cycle starts here: caption, delayed audio, and
    /// the stop timer. Swiping is allowed again through a deferred SetSliding call.
    /// </summary>
    void OnBookEnterFinish()
    {
        if (!misAutoPlay)
        {
            ResetAllTimer();
            m_PicPanelCom.m_picBook.DOKill();
            m_PicPanelCom.Renege();
            RenegeShowText();
            return;
        }

        currentVector = slideVector.nullVector;
        ShowPictext();
        mVoicePlayTimer = new FramesTimer(m_TxtEffTime + 0.1f);
        mVoicePlayTimer.Start(PlayBookAudio);
        ReadyToPlayNext();
        Singletons<GameUpdater>.Instance.CallLater(SetSliding);
    }

    /// <summary>
    /// Callback for GameUpdater.CallLater. It only re-enables swiping, and the frame argument is
    /// not used.
    /// </summary>
    void SetSliding(int time)
    {
        canSlider = true;
    }

    private void ResetAllTimer()
    {
        Utils.Reclaim(mPicStopTimer);
        Utils.Reclaim(mTxtTimer);
        Utils.Reclaim(mVoicePlayTimer);
    }

    /// <summary>
    /// Replaces the stop timer and kills any book tween. After m_PicStopTime the timer calls
    /// BookExitToLeft, which is what moves auto play forward page by page.
    /// </summary>
    private void ReadyToPlayNext()
    {
        Utils.Reclaim(mPicStopTimer);
        m_PicPanelCom.m_picBook.DOKill();
        mPicStopTimer = new FramesTimer(m_PicStopTime);
        isWaitingState = true;
        if (!misAutoPlay)
        {
            OnBookEnterFinish();
            m_PicPanelCom.Renege();
            RenegeShowText();
            canSlider = false;
            return;
        }
        mPicStopTimer.Start(BookExitToLeft);
    }

    /// <summary>
    /// Clears auto play and timers, hides the panel, and moves the left, right and bottom panels
    /// back to fixed anchored positions.
    /// </summary>
    private void ResetAutoPlay()
    {
        canSlider = false;
        misAutoPlay = false;
        ResetAllTimer();
        m_PicPanelCom.Renege();
        RenegeShowText();
        m_Panel.SetActive(false);
        m_Panel_left.anchoredPosition = new Vector2(171, -11);
        m_Panel_right.anchoredPosition = new Vector2(-227,-375);
        m_Panel_bottom.anchoredPosition = Vector3.up * 27f;
    }

    /// <summary>
    /// Handles a leftward swipe: it drops the current page's timers, fades the caption out, and
    /// sends the book out to the left to move forward one page.
    /// </summary>
    private void UpdateBookDataInleft()
    {
        ResetAllTimer();
        isWaitingState = false;
        currentVector = slideVector.nullVector;
        RenegeShowTextNoMis();
        SetColor(m_OriginColor, m_TxtEffTime);
        if(!misAutoPlay)
        {
            ResetAllTimer();
            m_PicPanelCom.Renege();
            RenegeShowText();
            canSlider = false;
        }
        BookExitToLeft();
    }

    private void UpdateBookDataInRight()
    {
        ResetAllTimer();
        currentVector = slideVector.nullVector;
        RenegeShowTextNoMis();
        SetColor(m_OriginColor, m_TxtEffTime);
        if (!misAutoPlay)
        {
            ResetAllTimer();
            m_PicPanelCom.Renege();
            RenegeShowText();
            canSlider = false;
        }
        BookExitToRight();
    }

    /// <summary>
    /// Runs every update while auto play is open. It handles only single-finger touches, and the
    /// 120 pixel distance is checked against the last sample, not against where the touch began.
    /// </summary>
    private void CheckTouch(int frame)
    {
        if (!canSlider)
        {
            return;
        }

        if (Input.touchCount == 1)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                lastPos = Input.touches[0].position;
                currentPos = Input.touches[0].position;
                timer = 0;
            }
            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                currentPos = Input.touches[0].position;
                timer += Time.deltaTime;
                // Example: with offsetTime 0.01, a sample window in which x drops by 150 px gives
                // -150 < -120. That counts as a left swipe, which moves to the next page.
                if (timer > offsetTime)
                {

                    if (currentPos.x - lastPos.x < -120)
                    {
                        if(currentVector == slideVector.left && currentVector != slideVector.right)
                        {
                            return;
                        }
                        currentVector = slideVector.left;
                        if (canSlider)
                        {
                            canSlider = false;
                            UpdateBookDataInleft();
                        }
                    }

                    if (currentPos.x - lastPos.x > 120)
                    {
                        if (currentVector == slideVector.right && currentVector != slideVector.left)
                        {
                            return;
                        }
                        currentVector = slideVector.right;
                        if (canSlider)
                        {
                            canSlider = false;
                            UpdateBookDataInRight();
                        }
                    }
                    // The reference point moves to the current position after each window, so a
                    // slow drag that never covers 120 px inside one window triggers nothing.
                    lastPos = currentPos;
                    timer = 0;
                }
            }
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                currentVector = slideVector.nullVector;
            }
        }
    }
}
