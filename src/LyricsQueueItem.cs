/*
 * A queue unit that plays one lyric line. The constructor picks an effect from the line's
 * effectType and hands it the mask, word and skeleton. Commit reports the line text through
 * OnBeforeCommit and then starts the effect with the line's delay and duration. When the effect
 * completes, QueueNext invokes OnNextUnit with this item so the queue can advance.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Spine.Unity;

public class LyricsQueueItem : IQueueExecuter,IDispose
{
    public System.Action<string> OnBeforeCommit { get; set; }
    public QueueNextUnit OnNextUnit { get; set; }
    private ILyricsEffect mEffect;
    private LyricsInfo mLyricsInfo;
    private bool mIsDispose = false;

    public LyricsQueueItem(ref RectTransform tf, ref RectTransform wordTF, ref SkeletonGraphic waitAni, LyricsInfo info)
    {
        this.mLyricsInfo = info;
        this.mEffect = this.GetLyricsEffect(info);
        this.mEffect.SetRectTF(ref tf,ref wordTF);
        mEffect.SetSpineAni(ref waitAni);
    }

    private ILyricsEffect GetLyricsEffect(LyricsInfo info)
    {
        ILyricsEffect effect = null;
        // Type 1 uses the wait-animation effect; 0 and every other value use the colorable effect.
        switch (info.effectType)
        {
            case 0:
                effect = new LyricsEffectColorable();
                break;
            case 1:
                effect = new LyricsEffectWaitAni();
                break;
            default:
                effect = new LyricsEffectColorable();
                break;
        }
        return effect;
    }

    public virtual void Dispose()
    {
        // Repeated calls return early. With OnNextUnit cleared, an effect completing later reaches
        // QueueNext and calls nothing.
        if (this.mIsDispose) return;
        this.OnBeforeCommit = null;
        this.mEffect = null;
        this.mIsDispose = true;
        
        this.OnNextUnit = null;
        this.OnUnitExecuted = null;
        this.OnUnitCompleted = null;
    }

    public virtual void Commit()
    {
        this.OnBeforeCommit(this.mLyricsInfo.CurLyrics);
        this.mEffect.StartRunning(this.mLyricsInfo.Delay, this.mLyricsInfo.Duration,this.QueueNext);
    }
    public void QueueNext()
    {
        OnNextUnit?.Invoke(this);
    }

    /// <summary>
    /// Each item counts as exactly one unit of the queue.
    /// </summary>
    public int QueueSize
    {
        get
        {
            return 1;
        }
    }

    public Action ActionUnit { get; set; }
    public MethodElement MethodUnit { get; set; }
    public QueueUnitCompleted OnUnitCompleted { get; set; }
    public QueueUnitExecuted OnUnitExecuted { get; set; }
}
