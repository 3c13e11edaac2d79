/*
 * Lyrics effect contract: set rect transforms and Spine animation by ref, then run with delay,
 * duration and an optional callback.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public interface ILyricsEffect
{
    void StartRunning(float delay, float duration, TweenCallback completion = null);
    void SetRectTF(ref RectTransform tf, ref RectTransform wordTF);
    void SetSpineAni(ref SkeletonGraphic waitAni);
}
