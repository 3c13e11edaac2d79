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
        // Completion is raised when the line ends, after its delay and duration.
        this.mWaitAni.transform.DOScale(1f, delay + duration).OnComplete(completion);
        this.mWaitAniName = this.mWaitAni.SkeletonData.animations.Items[0].name;

        // The animation ends as the line ends; if it is longer than the line the delay goes negative.
        var delayTime = delay + duration - this.mWaitAni.SkeletonData.animations.Items[0].duration;
        this.mWaitAni.transform.DOScale(1f, delayTime).OnComplete(PlayWaitAni);
    }
    private void PlayWaitAni()
    {
        // The colorable effect may have hidden the shared object after its own animation.
        this.mWaitAni.gameObject.SetActive(true);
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
