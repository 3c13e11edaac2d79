using UnityEngine;
using DG.Tweening;
using Spine.Unity;

/// <summary>
/// Lyric effect that plays the first Spine animation so that it finishes as the given duration
/// ends.
/// </summary>
public class LyricsEffectWaitAni : ILyricsEffect
{
    private SkeletonGraphic mWaitAni;
   

    private string mWaitAniName;
    public void StartRunning(float delay, float duration, TweenCallback completion = null)
    {
        // A zero-length tween, so completion is raised almost at once and does not wait for the
        // animation.
        this.mWaitAni.transform.DOScale(1f, 0f).OnComplete(completion);
        this.mWaitAniName = this.mWaitAni.SkeletonData.animations.Items[0].name;

        var delayTime = 0f;
        // If the animation is longer than duration the delay goes negative.
        delayTime = duration - this.mWaitAni.SkeletonData.animations.Items[0].duration;
        this.mWaitAni.transform.DOScale(1f, delayTime).OnComplete(PlayWaitAni);
    }
    private void PlayWaitAni()
    {
        this.mWaitAni.AnimationState.SetAnimation(0, mWaitAniName, false);
    }
   
    public void SetRectTF(ref RectTransform tf,ref RectTransform wordTF)
    {

    }

    public void SetSpineAni(ref SkeletonGraphic waitAni)
    {
        this.mWaitAni = waitAni;
    }
}
