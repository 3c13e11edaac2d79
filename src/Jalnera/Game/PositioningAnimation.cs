using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
namespace Jalnera.Game
{
    /// <summary>
    /// 单击做一个方向的动效
    /// 单击完一个方向后应该停留在最后一帧，直到下次点击（使用状态二）
    /// 状态一：一进来是动画的状态二，点击播放一次状态二动画，再切换到状态三
    /// 状态二：进入之前是状态一，进入时就要播放状态二第1帧到9帧，否则不播放，点击后播放状态三，结束后再切换到状态二。
    /// </summary>
    public class PositioningAnimation : MonoBehaviour
    {

        [SerializeField]
        //点击按钮动画
        private Button m_ChangeAniBtn;
        [SerializeField]
        //ani
        private SkeletonGraphic m_PosiyioningAni;
        [SerializeField]
        //点击动画Index
        private int m_ClikeIndex;

        [SerializeField]
        //共同拥有方向正确pop动画
        private int m_StaticIndex;

        private string m_AnimationNamem;

        private string m_WaimtAnimationName;

        void Start()
        {
            m_ChangeAniBtn.onClick.AddListener(ChangeAni);
            // Both indices must be valid positions in the skeleton's animation list, or these
            // lookups throw.
            m_AnimationNamem = m_PosiyioningAni.Skeleton.Data.animations.Items[m_ClikeIndex].name;
            m_WaimtAnimationName = m_PosiyioningAni.Skeleton.Data.animations.Items[m_StaticIndex].name;
            // Starts in the waiting animation, looping.
            m_PosiyioningAni.AnimationState.SetAnimation(0, m_WaimtAnimationName, true);
        }

        void ChangeAni()
        {
            // Each click adds a new Complete handler to its own track entry; when the click
            // animation ends, OnClickAnimationComplete brings back the looping waiting animation.
            m_PosiyioningAni.AnimationState.SetAnimation(0, m_AnimationNamem, false).Complete += OnClickAnimationComplete;
        }

        void OnClickAnimationComplete (Spine.TrackEntry trackEntry)
        {
            m_PosiyioningAni.AnimationState.SetAnimation(0, m_WaimtAnimationName, true);
        }
    }
}
