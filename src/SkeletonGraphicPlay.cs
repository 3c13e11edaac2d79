/*
 * Plays the animations of a Spine skeleton one after another, each once, from its starting
 * animation up to clip number m_Max, on either a SkeletonAnimation or a SkeletonGraphic. Except
 * for background spines, Awake hides the object by zeroing its scale and Start deactivates it
 * after recording the components, start index and clip count. A later enable calls Init, which
 * plays the optional sound and starts a coroutine that waits, restores the scale and plays the
 * first clip. Each clip's completion plays the next one. After the last clip the object loops,
 * closes, or sends notice 2032.
 */
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;

public class SkeletonGraphicPlay : MonoBehaviour
{
    /// <summary>
    /// The last clip number to play. When 0, Start fills it in with the total number of animations.
    /// </summary>
    public int m_Max;
    public int trackNum;
    /// <summary>
    /// 测试使用 停顿时间
    /// </summary>
    public float testWaitTime;
    /// <summary>
    /// 是否为Test场景使用
    /// </summary>
    public bool IsTest;
    /// <summary>
    /// 是否循环播放
    /// </summary>
    public bool isCycle;
    /// <summary>
    /// 是否关闭
    /// </summary>
    public bool isClose;
    /// <summary>
    /// 是否为融合动画（动态融合）
    /// </summary>
    public bool isRonghe;
    /// <summary>
    /// 是否卡通相关动画
    /// </summary>
    public bool isBgSpine;
    /// <summary>
    /// 是否为SkeletonAnimation
    /// </summary>
    public bool IsAnimation;
    /// <summary>
    /// When set, the duration of each clip played is added to m_StatisticalTime.
    /// </summary>
    public bool IsStatisticalTime;
    public bool IsStatisticalTimeF;
    /// <summary>
    /// 是否开启音效
    /// </summary>
    public bool HasEpisode;

    public AudioSource episode;

    /// <summary>
    /// The number of clips started, counted from index 0, so the clip playing is Items[m_Index -
    /// 1].
    /// </summary>
    private int m_Index;
    private int m_SkeletonState;
    private float m_WaitTime;
    private float m_Speed = 1;
    /// <summary>
    /// 时间统计
    /// </summary>
    private float m_StatisticalTime;
    private string m_AnimationName;
    /// <summary>
    /// False during the first OnEnable, which Unity runs before Start. Start sets it, so only later
    /// enables start playback.
    /// </summary>
    private bool isPlay=false;

    private Vector3 m_OldScale;
    private SkeletonGraphic skeletonGraphic;
    private SkeletonAnimation skeletonAnimation;
    void Awake()
    {
        // The scale is saved and, except for background spines, zeroed so the skeleton stays
        // invisible until the wait coroutine restores it.
        m_OldScale = this.transform.localScale;
        if (!isBgSpine)
        {
            this.transform.localScale = Vector3.zero;
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        if (IsAnimation)
        {
            skeletonAnimation = transform.GetComponent<SkeletonAnimation>();
            m_Index = GetIndex(skeletonAnimation.AnimationName);
        }
        else
        {
            skeletonGraphic = transform.GetComponent<SkeletonGraphic>();
            m_Index = GetIndex(skeletonGraphic.startingAnimation);
            // In test scenes the editor's time scale becomes the play speed, or 1 when it is zero.
            // The skeleton is then frozen until the first clip applies the speed.
            if (IsTest)
            {
                Speed = skeletonGraphic.timeScale != 0 ? skeletonGraphic.timeScale : 1;
            }
            skeletonGraphic.timeScale = 0;
        }

        if (m_Max == 0)
        {
            if (IsAnimation)
            {
                m_Max = skeletonAnimation.Skeleton.Data.animations.Count;
            }
            else
            {
                m_Max = skeletonGraphic.SkeletonData.animations.Count;
            }
        }
        if (!isPlay)
        {
            isPlay = !isPlay;
        }
        // Once deactivated here, the next SetActive(true) runs OnEnable with isPlay already set,
        // which starts playback.
        if (!isBgSpine)
        {
            this.gameObject.SetActive(false);
        }
        if (!IsTest)
        {
            IOCManager.SendNotice(2084);
        }
        // Background spines stay active, so when a test wait time is given they are started here
        // instead.
        if (testWaitTime > 0&&isBgSpine)
        {
            Init(testWaitTime);
        }
    }
    void OnEnable()
    {
        // The start index is recomputed so each enable replays from the starting animation.
        if (isPlay)
        {
            if (IsAnimation)
            {//SkeletonAnimation
                m_Index = GetIndex(skeletonAnimation.AnimationName);
            }
            else
            {//SkeletonGraphic
                m_Index = GetIndex(skeletonGraphic.startingAnimation);
            }
            if (IsTest)
            {
                Init(testWaitTime);
            }
            else
            {
                Init(m_WaitTime);
            }
        }
    }

    #region 动画的初始化与播放
    /// <summary>
    /// 初始化卡通剧场动画相关信息
    /// </summary>
    /// <param name="time">动画开始播放的时间</param>
    public void Init(float time)
    {
        // The sound starts at once; only the animation waits for time seconds.
        if (HasEpisode)
        {
            episode.volume = 1;
            episode.Play();
        }
        StartCoroutine(wait(time));
    }

    /// <summary>
    /// 播放SkeletonAnimation片段
    /// </summary>
    void PlaySkeletonAnimation()
    {
        // The index is advanced before use. A start index of 2 plays Items[2] and leaves m_Index
        // at 3.
        m_Index++;
        if (IsAnimation)
        {
            skeletonAnimation.timeScale = m_Speed;
            m_AnimationName = skeletonAnimation.Skeleton.Data.animations.Items[m_Index - 1].name;
            if (IsStatisticalTime)
            {
                m_StatisticalTime += skeletonAnimation.Skeleton.Data.animations.Items[m_Index - 1].duration;
            }
            // OnAnimationComplete removes this handler after each clip so handlers do not pile up.
            skeletonAnimation.AnimationState.SetAnimation(0, m_AnimationName, false).Complete += OnAnimationComplete;
        }
        else
        {
            skeletonGraphic.timeScale = m_Speed;
            m_AnimationName = skeletonGraphic.SkeletonData.animations.Items[m_Index - 1].name;
            if (IsStatisticalTime)
            {
                m_StatisticalTime += skeletonGraphic.SkeletonData.animations.Items[m_Index - 1].duration;
            }
            // For blended clips the skeleton is reset and its tracks are cleared, so the new clip
            // starts from the setup pose.
            if (isRonghe)
            {
                skeletonGraphic.Skeleton.SetSlotsToSetupPose();
                skeletonGraphic.AnimationState.ClearTracks();
            }
            // SkeletonGraphic plays on track trackNum, while SkeletonAnimation always uses track
            // 0.
            skeletonGraphic.AnimationState.SetAnimation(trackNum, m_AnimationName, false).Complete += OnAnimationComplete;
        }
    }

    /// <summary>
    /// 动画播放结束后去除监听事件 并继续执行下一个片段动画
    /// </summary>
    /// <param name="trackEntry"></param>
    void OnAnimationComplete(Spine.TrackEntry trackEntry)
    {
        if (IsAnimation)
        {
            skeletonAnimation.AnimationState.Complete -= OnAnimationComplete;
        }
        else
        {
            skeletonGraphic.AnimationState.Complete -= OnAnimationComplete;
        }

        // Clips chain until m_Index reaches m_Max. If m_Index is already past m_Max, neither
        // branch runs and playback stops.
        if (m_Index < m_Max)
        {
            PlaySkeletonAnimation();
        }
        else if (m_Index == m_Max)
        {
            if (IsTest)
            {
                if (isClose)
                {
                    OnClosePage();
                }
            }
            else
            {
                if (isCycle)
                {
                    // Cycle mode restarts from the first animation rather than the starting one
                    // and resets the statistical time.
                    m_Index = 0;
                    m_StatisticalTime = 0;
                    PlaySkeletonAnimation();
                }
                else
                {
                    ShotAnimationEnd();
                }
            }
        }
    }
    /// <summary>
    /// 觅境动画结束后的一些处理
    /// </summary>
    void ShotAnimationEnd()
    {
        Singletons<NoticeManager>.Instance.SendNotice(2032, true);
        if (isClose)
        {
            // A zero-length delay used as a callback to close on the next update.
            DOVirtual.DelayedCall(0, OnClosePage);
        }
    }

    void OnClosePage()
    {
        // Deactivates the object when isClose is set; callers reach this only in that case.
        this.gameObject.SetActive(!isClose);
    }

    System.Collections.IEnumerator wait(float time)
    {
        yield return new WaitForSeconds(time);
        // The object becomes visible only as its first clip starts.
        this.transform.localScale = m_OldScale;
        PlaySkeletonAnimation();
    }
    #endregion

    /// <summary>
    /// 获取初始时spine的动画组件应当从多少开始播放
    /// </summary>
    /// <param name="startingAnimation"></param>
    /// <returns></returns>
    int GetIndex(string startingAnimation)
    {
        // Returns the position of the named animation and 0 for an empty name. When nothing
        // matches it returns the last index: with names a, b, c, "b" gives 1 and an unknown name
        // gives 2.
        int index = 0;
        if (string.IsNullOrEmpty(startingAnimation))
        {
            return 0;
        }
        int length = 0;
        if (IsAnimation)
        {
            length = skeletonAnimation.Skeleton.Data.animations.Count;
        }
        else
        {
            length = skeletonGraphic.SkeletonData.animations.Count;
        }
        for (int i = 0; i < length; i++)
        {
            index = i;
            if (IsAnimation)
            {
                if (skeletonAnimation.Skeleton.Data.animations.Items[i].name == startingAnimation)
                {
                    break;
                }
            }
            else
            {
                if (skeletonGraphic.SkeletonData.animations.Items[i].name == startingAnimation)
                {
                    break;
                }
            }
        }
        return index;
    }
    #region GetSet
    public int SkeletonState { get => m_SkeletonState; set => m_SkeletonState = value; }
    /// <summary>
    /// 更具Unity编辑器面板去设置之后将其他动画挂载于该脚本的时间做统一设置，统一核对（若不等于0则说明编辑器面板上对对应下标进行了正确的赋值）
    /// </summary>
    public float WaitTime { get => m_WaitTime; set => m_WaitTime = value; }
    /// <summary>
    /// 是否关闭
    /// </summary>
    public bool IsClose { get => isClose; set => isClose = value; }
    /// <summary>
    /// 动画的播放速度
    /// </summary>
    public float Speed { get => m_Speed; set => m_Speed = value; }
    #endregion
}
