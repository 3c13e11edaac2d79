/*
 * Reveals a lyric line by widening a mask to the word's width plus 20 over the line's duration,
 * starting after its delay, and calls the completion when the mask tween ends. If the delay is at
 * least as long as the skeleton's second animation, that animation is timed to finish just as the
 * reveal starts, and the skeleton is hidden once it completes.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Jalnera.Framework.Managers;
using Jalnera.Framework;
using Spine;


public class LyricsEffectColorable : ILyricsEffect
{
    private string mWaitAniName;
    private float mWaitAniDuration;
    private RectTransform mCurWord;
    private RectTransform mMaskTranform;
    private SkeletonGraphic mWaitAni;
    public void SetRectTF(ref RectTransform tf,ref RectTransform wordTF)
    {
        this.mMaskTranform = tf;
        this.mCurWord = wordTF;
    }

    public void SetSpineAni(ref SkeletonGraphic waitAni)
    {
        this.mWaitAni = waitAni;
        // The skeleton data must hold at least two animations.
        mWaitAniName = this.mWaitAni.SkeletonData.animations.Items[1].name;
        mWaitAniDuration = this.mWaitAni.SkeletonData.animations.Items[1].duration;
    }
    public void StartRunning(float delay, float duration, TweenCallback completion = null)
    {
        this.mMaskTranform.DOSizeDelta(new Vector2(mCurWord.sizeDelta.x+20f, this.mMaskTranform.sizeDelta.y), duration).SetEase(Ease.Linear).OnComplete(completion).SetDelay(delay);
        #region 补丁

        // With a 3-second delay and a 1-second animation, the animation starts after 2 seconds. A
        // delay shorter than the animation skips it.
        if ((delay-mWaitAniDuration)>=0)
        {
            StartWaitAni(delay-mWaitAniDuration);
        }
        #endregion
    }
    private void StartWaitAni(float waitAniDelay)
    {
        // Scaling to the current scale changes nothing, so this tween only waits waitAniDelay
        // seconds before playing.
        this.mWaitAni.transform.DOScale(this.mWaitAni.transform.localScale, waitAniDelay).OnComplete(this.PlayWaitAni);
    }
    private void PlayWaitAni()
    {
        this.mWaitAni.gameObject.SetActive(true);
        this.mWaitAni.AnimationState.SetAnimation(0, mWaitAniName, false).Complete += this.SpineCallBack;
    }
    private void SpineCallBack(TrackEntry trackEntry)
    {
        this.mWaitAni.gameObject.SetActive(false);
    }
}
