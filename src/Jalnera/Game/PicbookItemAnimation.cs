using System;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A book card's tap and reset animations (its effects "Click" and "Reset").
    /// </summary>
    public class PicbookItemAnimation : MonoBehaviour, IDispose
    {
        [SerializeField] UIEffectGroup m_Effects;

        private void Awake()
        {
            m_Effects.Init();
        }

        public void PlayClickAnimation(Action onFinish)
        {
            m_Effects.StartEffect("Click", onFinish);
        }

        public void PlayResetAnimation()
        {
            m_Effects.StartEffect("Reset");
        }

        public void Dispose()
        {
            m_Effects.Clean();
        }
    }
}
