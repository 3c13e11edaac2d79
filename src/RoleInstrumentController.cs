/*
 * Animates a Spine instrument player in step with audio. SetRoleInstrumentInfo loads the singer's
 * clip and an optional background clip and picks a play and wait animation pair, StartPlay starts
 * them, and StartInstrument later swaps in another source and pair. FixedUpdate tracks song time
 * across clip loops, ends the animation after mCycles plays, and emits a shot notice once after
 * the first play. Every collectTime seconds it reads the spectrum, turns its peak into a volume
 * and picks the wait, normal or fast animation. Changes of audio source and feature shot are
 * handed on as pooled notice objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Jalnera.Framework.Managers;
using DG.Tweening;
using Jalnera.Framework.ObjectPool;
using Jalnera.Game;
using Jalnera.Framework.Tools;
using Jalnera;
using Jalnera.AppointerIOC.IOC;

public class RoleInstrumentController : MonoBehaviour
{
    public SkeletonGraphic skeletonGraphic;
    public float aniTimeScale = 1f;//动画正常播放速度
    public float aniFastTimeScale = 1f;//动画快速播放的速度

    public float aniUpTimeScale = 1;//动画提速的速度

    /// <summary>
    /// A running animation is treated as a sustained note while the current volume stays within
    /// mNum of the recorded peak mOldVolume.
    /// </summary>
    public int mNum = 3;//与之前的差距超过既开始延音动画
    /// <summary>
    /// A volume at or above maxNum picks the fast animation; a lower nonzero volume picks the
    /// normal one.
    /// </summary>
    public int maxNum = 5;//与之前的差距超过既开始快速动画

    public bool IsProlongedSound=true;//音频的延音

    /// <summary>
    /// The spectrum peak is multiplied by this value, truncated to an integer and divided by 10 to
    /// give mVolume.
    /// </summary>
    public float multiple = 1000;//处理了音频频谱的系数

    public float collectTime = 0.02f;//搜集时间

    /// <summary>
    /// GetSpectrumData needs a power-of-two array length of at least 64, so this is the smallest
    /// size allowed.
    /// </summary>
    private float[] samples = new float[64];//音频数据接收容器

    /// <summary>
    /// Filled in parallel by SetInstrumentsTypes. StartInstrument maps an instrument index to an
    /// animation index through mInstrumentsAniId.
    /// </summary>
    private List<float> mInstrumentsTypes=new List<float>() ;//采集当前动画和音频类型的集合
    private List<float> mInstrumentsAniId = new List<float>();//动画Id集合
    /// <summary>
    /// StartAni sets this and WaitAni clears it, so each stretch of play switches to the wait
    /// animation only once.
    /// </summary>
    private bool iswait = true;//判断是否播放等待动画

    public AudioSource singerAudioSource;//当前小乐器自带音效播放器
    private AudioSource mCurrentAudioSource;//当前播放时所取得的audiosource

    public bool IsOnlyFlatSound;//播放动画
    private bool IsAnibool;//判断是否启动等待动画
    private bool IsFastAni;//判断是否启动快速动画
    private float mOldVolume;//当前音频大小
    private float mVolume;//历史每帧音频大小

    private string mAnimationName;//正在播放的动画名称
    private string mAnimationPlayName;//播放的动画名称
    private string mAnimationWaitName;//等待的动画名称
    public float specialAnimationTime;//当前动画与音频的关联时间

    /// <summary>
    /// The number of clip plays after which FixedUpdate ends the animation; it is set to selectType
    /// + 1.
    /// </summary>
    private int mCycles;//当前动画与音频的时间倍数
    /// <summary>
    /// The total length of clip plays already completed, added to the clip's own position to give
    /// song time.
    /// </summary>
    private float mPlayedTime;//已播放完的时长

    public int selectType = 0;//类型 0播放1次 1播放2次 2播放3次 3播放4次
    public int skeletonId = 1;//接收鼠标移动时对应的乐器类型

    public float minNum = 0;

    public AudioSource[] testAudio;

    public AudioSource bgAudioSource;

    /// <summary>
    /// time is song time since SetRoleInstrumentInfo. addTime adds up fixed steps until collectTime
    /// is reached.
    /// </summary>
    private float time = 0f;
    private float addTime = 0f;

    /// <summary>
    /// Set once the second-play shot notice has been emitted, so it fires once per song.
    /// </summary>
    private bool isPlayShotAnimation;

    public SkeletonMouse skeletonMouse;

    private float mFeatureTime=0f;

    private bool mIsProlong = false;
    private void Awake()
    {
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Sets normal or fast speed. Unless the play animation is already running, it clears the
    /// skeleton and loops that animation on track 0; otherwise only the speed changes. Setting
    /// iswait lets the next silent sample switch back to the wait animation.
    /// </summary>
    void StartAni(SkeletonGraphic skeletonGraphicT,bool isFast=false)
    {
        iswait = true;
        if (isFast)
        {
            skeletonGraphicT.timeScale = aniFastTimeScale;
        }
        else
        {
            skeletonGraphicT.timeScale =aniTimeScale;
        }
        if (mAnimationName == mAnimationPlayName)
        {
            return;
        }
        ClearAni(skeletonGraphicT);
        mAnimationName = mAnimationPlayName;
        skeletonGraphicT.AnimationState.SetAnimation(0, mAnimationPlayName, true);
    }
    /// <summary>
    /// Ends the song for this role: both sources are muted, the wait animation loops at normal
    /// speed and the flags are cleared. Dropping mCurrentAudioSource makes FixedUpdate return early
    /// until a new source is set.
    /// </summary>
    void EndAni(SkeletonGraphic skeletonGraphicT)
    {
        specialAnimationTime = 0;

        if (hasBg)
        {
            bgAudioSource.volume = 0;
        }

        if (mCurrentAudioSource != null)
        {
            mCurrentAudioSource.volume = 0;
        }
        ClearAni(skeletonGraphicT);
        mAnimationName = mAnimationWaitName;
        skeletonGraphicT.timeScale = 1;
        skeletonGraphicT.AnimationState.SetAnimation(0, mAnimationWaitName, true);
        IsAnibool = false;
        IsFastAni = false;
        mIsProlong = false;
        mCurrentAudioSource = null;
    }
    /// <summary>
    /// Runs on every silent sample but restarts the wait animation only the first time after a
    /// StartAni, so a looping wait animation is not reset on each sample.
    /// </summary>
    void WaitAni(SkeletonGraphic skeletonGraphicT)
    {
        specialAnimationTime = 0;

        if (iswait)
        {
            iswait = false;
            ClearAni(skeletonGraphicT);
            mAnimationName = mAnimationWaitName;
            skeletonGraphicT.timeScale = 1;
            skeletonGraphicT.AnimationState.SetAnimation(0, mAnimationWaitName, true);
        }
        IsAnibool = false;
        IsFastAni = false;
    }
    /// <summary>
    /// Freezes the skeleton when the play animation name is empty; otherwise it resumes the play
    /// animation at normal speed. The flags are cleared either way.
    /// </summary>
    void StopAni(SkeletonGraphic skeletonGraphicT)
    {
        if (mAnimationPlayName == "")
        {
            skeletonGraphicT.timeScale = 0f;
        }
        else
        {
            StartAni(skeletonGraphicT,false);
        }
        IsAnibool = false;
        IsFastAni = false;
        mIsProlong = false;
    }
    /// <summary>
    /// Switches a running animation to fast speed without restarting it. The IsFastAni guard makes
    /// repeated calls do nothing.
    /// </summary>
    void UpAni(SkeletonGraphic skeletonGraphicT)
    {
        if (IsFastAni) return;
        IsAnibool = false;
        IsFastAni = true;
        skeletonGraphicT.timeScale =aniFastTimeScale;
    }
    void ClearAni(SkeletonGraphic skeletonGraphicT)
    {
        // Slots go back to the setup pose before the tracks are cleared, so the next animation
        // does not inherit attachments or colours from the last one.
        skeletonGraphicT.Skeleton.SetSlotsToSetupPose();
        skeletonGraphicT.AnimationState.ClearTracks();
    }
    void ProlongedSound()
    {
        // While either volume is nonzero and the two are within mNum, the note counts as sustained
        // and the animation speeds up. With a peak of 6, a current volume of 4 and mNum 3, the
        // difference of 2 keeps it held. Otherwise the hold ends, and the peak rises to the
        // current volume if that is louder.
        if (mVolume != 0 || mOldVolume != 0)
        {
            if (System.Math.Abs(mVolume - mOldVolume) <= mNum)
            {
                //等待大的声音大
                UpAni(skeletonGraphic);
                mIsProlong = true;
                return;
            }
        }
        mIsProlong = false;
        if (mOldVolume < mVolume)
        {
            mOldVolume = mVolume;
        }
    }
    void OnlyFlatSound()
    {
        // In simple mode any volume above both zero and minNum plays the animation; anything else
        // shows the wait animation.
        if (mVolume > 0 && mVolume > minNum)
        {
            StartAni(skeletonGraphic);
        }
        else
        {
            WaitAni(skeletonGraphic);
        }
    }
    /// <summary>
    /// 处理当前时间（现在插队的了，所以时间是数值型0-->循环，在不断循环后就会有问题）
    /// </summary>
    /// <param name="time"></param>
    void GetCurrentAudioTime(ref float time)
    {
        // Once the clip loops, its time drops below the stored position in the clip, so one more
        // clip length is counted as played; e.g. length 10, two plays done and time 2 give 22.
        if (time - mPlayedTime <= mCurrentAudioSource.time)
        {
            time = mPlayedTime + mCurrentAudioSource.time;
        }
        else
        {
            time = (mPlayedTime += mCurrentAudioSource.clip.length) + mCurrentAudioSource.time;
        }
    }
    void FixedUpdate()
    {
        if (mCurrentAudioSource == null)
        {
            return;
        }
        // Song time is updated before the volume check, so it keeps advancing while this role is
        // muted.
        GetCurrentAudioTime(ref time);
        // The song ends after mCycles plays. selectType 1 gives mCycles 2, so a 30-second clip
        // ends at time 60.
        if (mCurrentAudioSource.clip!=null&&time >= (mCycles * mCurrentAudioSource.clip.length))
        {
            // The timeScale check skips EndAni while the skeleton is frozen.
            if (skeletonGraphic.timeScale != 0)
            {//播放完成时关闭音效
                EndAni(skeletonGraphic);
            }
            return;
        }
        if (IsSendSecondPlayNotice())
        {
            isPlayShotAnimation = true;
            IOCManager.Emit("StartAdmireShotAnimation", true, "GetBoolNotice", "");
        }
        if (mCurrentAudioSource.volume ==0)
        {
            return;
        }
        // The spectrum is read only once per collectTime. With collectTime 0.1 and 0.02-second
        // steps, it is read every fifth step.
        addTime += Time.fixedDeltaTime;
        if (addTime < collectTime)
        {
            return;
        }
        addTime = 0;
        GetSoundChange();
    }
    void GetSoundChange()
    {
        mCurrentAudioSource.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);
        testOldNum = this.mVolume;
        // A peak of 0.057 with multiple 1000 gives 57, which becomes 5.7 on the next line; with
        // maxNum 5 that picks the fast animation.
        this.mVolume = (int)(getMaxNum(samples) * multiple);
        this.mVolume = this.mVolume / 10;
        if (IsOnlyFlatSound==true)
        {
            OnlyFlatSound();
            return;
        }
        if (IsProlongedSound==true)
        {
            if (IsAnibool==true|| IsFastAni==true)
            {
                ProlongedSound();
            }
        }
        // Nothing changes while a note is held, or while the volume stays in the band of the
        // animation already running, so that animation is not restarted on each sample.
        if (mIsProlong 
            || (mVolume>0&&mVolume<maxNum&&IsAnibool==true)
            || (mVolume>=maxNum&&IsFastAni==true))
        {
            return;
        }
        if (mVolume != 0)
        {
            if (mVolume >= maxNum)
            {
                IsFastAni = true;
                IsAnibool = false;
                StartAni(skeletonGraphic, true);
            }
            else
            {
                IsAnibool = true;
                IsFastAni = false;
                StartAni(skeletonGraphic);
            }
        }
        else
        {
            IsAnibool = false;
            IsFastAni = false;
            WaitAni(skeletonGraphic);
        }
    }
    /// <summary>
    /// Returns the largest sample, or 0 for an empty array or one with no positive values.
    /// </summary>
    float getMaxNum(float[] num)
    {
        int count=num.Length;
        float maxNum = 0;
        for (int i = 0; i < count; i++)
        {
            if (maxNum < num[i])
            {
                maxNum = num[i];
            }
        }
        return maxNum;
    }
    /// <summary>
    /// Stops the role's song. With more than one animation, both names point at the first
    /// animation; the sources are muted, the shot notice is re-armed, and StopAni resumes that
    /// animation at normal speed.
    /// </summary>
    public void SkeletonGraphicEnd()
    {
        if (skeletonGraphic.SkeletonData.animations.Count > 1)
        {
            mAnimationPlayName = skeletonGraphic.SkeletonData.animations.Items[0].name;
            mAnimationWaitName = skeletonGraphic.SkeletonData.animations.Items[0].name;
        }
        if (bgAudioSource != null)
        {
            bgAudioSource.volume = 0;
        }
        if (mCurrentAudioSource != null)
        {
            mCurrentAudioSource.volume = 0;
        }
        isPlayShotAnimation = false;
        StopAni(this.skeletonGraphic);
    }
    void ChangeInstrument(int animationId, AudioSource _audio,Vector3 newPosition)
    {
        skeletonGraphic.transform.localPosition = newPosition;
        // The animation at animationId is the play animation and the next one is its wait
        // animation, so animationId + 1 must be a valid index.
        mAnimationPlayName = skeletonGraphic.SkeletonData.animations.Items[animationId].name;
        mAnimationWaitName = skeletonGraphic.SkeletonData.animations.Items[animationId + 1].name;
        // The previous instrument falls silent.
        if (this.mCurrentAudioSource != null)
        {
            this.mCurrentAudioSource.volume = 0;
        }
        this.mCurrentAudioSource = _audio;
        this.mCurrentAudioSource.volume = 1f;
        StartAni(skeletonGraphic);
    }

    /// <summary>
    /// The role counts the song's time from the singer's, so whichever play it takes an instrument
    /// in, the instrument falls silent when the song ends.
    /// </summary>
    public void CountSongTime(RoleInstrumentController singer)
    {
        time = singer.time;
        mPlayedTime = singer.mPlayedTime;
    }

    public void StartInstrument(int aniId, AudioSource audioSource,Vector3 newPosition)
    {
        // A zero position keeps the role where it is.
        if (newPosition == Vector3.zero)
        {
            newPosition = this.transform.localPosition;
        }
        // The feature-shot notice gets the raw instrument index, before it is mapped to an
        // animation index below.
        ShowFeatureShot(aniId);
        aniId =(int) mInstrumentsAniId[aniId];
        // A mapped value of 0 sends ReductionInstrument for this skeleton type instead of
        // switching instruments.
        if (aniId==0)
        {
            IOCManager.Emit("ReductionInstrument", skeletonMouse.SkeletonType, "GetIntNotice", "");
            return;
        }
        this.ChangeInstrument(aniId, audioSource,newPosition);
        mFeatureTime = 2;
        Debug.LogError("mVolume---"+mVolume);
        // Reports the new source flagged as a changed sound.
        AddInstrumentAudioSource(this.mCurrentAudioSource, true);
    }

    [System.Obsolete("skeletonType 需要斟酌，原来的是 i ")]
    public void SetInstrumentsTypes(int[] list, int[] alist)
    {
        // Appends to both lists rather than replacing them, reading one entry of alist for each
        // entry of list, so alist must be at least as long as list.
        SetCycles();
        m_InstrumentsTypesCount = list.Length;
        for (int i = 0; i < m_InstrumentsTypesCount; i++)
        {
            this.mInstrumentsTypes.Add(list[i]);
        }

        for (int i = 0; i < m_InstrumentsTypesCount; i++)
        {
            this.mInstrumentsAniId.Add(alist[i]);
        }
        skeletonMouse.SkeletonType = skeletonId;
    }
    public void SetRoleInstrumentInfo(AudioClip audioClip, int index, string NowNum = "")
    {
        SetCycles();
        // A song set up after an earlier one counts its time and its shot notice afresh.
        time = 0;
        mPlayedTime = 0;
        isPlayShotAnimation = false;
        // index and index + 1 below select the play and wait animations. Setting IsSpecial makes
        // SkeletonMouse ignore trigger and mouse-up events.
        baseIndex = index + 1;
        skeletonMouse.IsSpecial = true;
        mAnimationPlayName = skeletonGraphic.SkeletonData.animations.Items[index].name;
        mAnimationWaitName = skeletonGraphic.SkeletonData.animations.Items[index + 1].name;
        mCurrentAudioSource = singerAudioSource;
        mCurrentAudioSource.clip = audioClip;
        mCurrentAudioSource.volume = 1f;
        // Without a clip, both names match, so the role shows only its wait animation.
        if (audioClip == null)
        {
            mAnimationPlayName = mAnimationWaitName;
        }
        AddInstrumentAudioSource(mCurrentAudioSource);
        // With NowNum 3, asset song_3_12 is loaded from bundle en_children_songs/song_3.ab. A
        // background clip also enables the shot-notice check.
        if (bgAudioSource != null && !string.IsNullOrEmpty(NowNum))
        {
            hasBg = true;
            var path = "en_children_songs/" + "song_" + NowNum + ".ab";
            var bgClipName = GetBgClipName(NowNum);
            bgAudioSource.clip = Singletons<AssetBundlesManager>.Instance.GetAsset<AudioClip>(path, bgClipName);
            bgAudioSource.volume = 1f;
            AddInstrumentAudioSource(bgAudioSource, false, true);
        }
        // StartPlay does nothing until this has been set.
        isPlaySong = true;
    }
    public AudioSource CurrentAudioSource
    {
        get
        {
            return this.mCurrentAudioSource;
        }
    }

    string GetBgClipName(string num)
    {
        return "song_" + num + "_12";
    }

    void SetCycles()
    {
        // selectType 0 to 3 gives 1 to 4 plays.
        mCycles = selectType + 1;
    }
    public void StartPlay()
    {
        // Requires a prior SetRoleInstrumentInfo. The background starts first, then the role's
        // source and its play animation.
        if (!isPlaySong)
        {
            return;
        }
        if (hasBg)
        {
            bgAudioSource.Play();
        }
        mCurrentAudioSource.Play();
        StartAni(skeletonGraphic);
    }

    /// <summary>
    /// 判断是否发送二次播放通知
    /// </summary>
    /// <returns></returns>
    bool IsSendSecondPlayNotice()
    {
        // True once song time passes one clip length while a background clip is loaded and the
        // notice has not yet been sent for this song.
        return !isPlayShotAnimation
                    && (bgAudioSource != null)
                    && (bgAudioSource.clip != null)
                    && (mCurrentAudioSource.clip != null)
                    && time >= mCurrentAudioSource.clip.length;
    }

    /// <summary>
    /// 向觉察界面发送音频切换通知
    /// </summary>
    /// <param name="audioSource"></param>
    void AddInstrumentAudioSource(AudioSource audioSource, bool isChangeSound = false, bool isbg = false)
    {
        // The source and flags are written onto a notice taken from the pool before it goes to
        // Pooling.To.
        var temp = Pooling<InstrumentSongNotice>.From();
        temp.audioSource = audioSource;
        temp.IsChangedSound = isChangeSound;
        temp.IsBg = isbg;
        Pooling<InstrumentSongNotice>.To(temp);
    }

    void RemoveInstrumentAudioSource()
    {
        var temp = Pooling<InstrumentSongNotice>.From();
        temp.audioSource = mCurrentAudioSource;
        Pooling<InstrumentSongNotice>.To(temp);
    }

    void ShowFeatureShot(int InstrumentIndex)
    {
        var temp = Pooling<FeatureShotNotice>.From();
        temp.FeatureShotId = InstrumentIndex;
        Pooling<FeatureShotNotice>.To(temp);
    }
    public void RemoveFeatureShot(int num)
    {
        // Uses the same notice type as ShowFeatureShot, carrying the given id.
        var temp = Pooling<FeatureShotNotice>.From();
        temp.FeatureShotId = num;
        Pooling<FeatureShotNotice>.To(temp);
    }

    private bool isSend = false;
    private float testOldNum=0;

    private int m_InstrumentsTypesCount;

    private bool isPlaySong;

    private int baseIndex;

    private bool hasBg;
}
