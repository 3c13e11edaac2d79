using System;
using UnityEngine;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// Moves or resizes this object's RectTransform from the chosen info's start to its end:
    /// StartEffect waits delayStartTime seconds, then lerps over totalTime seconds in Update (so the
    /// object must be active), sets exactly the end and fires OnEffectCompleted. Without a chosen info
    /// it completes at once; a start while running restarts.
    /// </summary>
    public class UIEffectComponent : MonoBehaviour
    {
        [SerializeField] private EffectCreaterInfo m_EffectCreaterInfo = new EffectCreaterInfo();
        private bool mIsPlaying;
        private float mElapsed;

        /// <summary>
        /// Fires each time an effect has reached its end.
        /// </summary>
        public event Action OnEffectCompleted;

        public EffectCreaterType EffectCreaterType { get; set; }

        /// <summary>
        /// The info the effect runs with; null until set.
        /// </summary>
        public EffectInfo ChoosenEffectInfo { get; set; }

        public EffectCreaterInfo EffectCreaterInfo
        {
            get
            {
                if (m_EffectCreaterInfo == null)
                    m_EffectCreaterInfo = new EffectCreaterInfo();
                m_EffectCreaterInfo.Owner = this;
                return m_EffectCreaterInfo;
            }
        }

        #region 效果
        /// <summary>
        /// Sets a new info of the kind the create type needs (both kinds take a RectEffectInfo).
        /// </summary>
        public void SetEffectInfoByCreateType()
        {
            ChoosenEffectInfo = new RectEffectInfo();
        }

        public void StartEffect()
        {
            mElapsed = 0f;
            mIsPlaying = true;
            if (ChoosenEffectInfo == null)
                Complete();
        }

        public void RemoveCompletionEvent(Action action)
        {
            OnEffectCompleted -= action;
        }

        /// <summary>
        /// Stops a running effect where it is, without completing it.
        /// </summary>
        internal void Stop()
        {
            mIsPlaying = false;
        }
        #endregion

        #region 帧
        private void Awake()
        {
            EffectCreaterInfo.InitWhenAwake();
        }

        private void Update()
        {
            if (!mIsPlaying)
                return;
            EffectInfo info = ChoosenEffectInfo;
            if (info == null)
            {
                Complete();
                return;
            }
            mElapsed += Time.deltaTime;
            float time = mElapsed - info.delayStartTime;
            if (time < 0f)
                return;
            // The tolerance keeps the summed frame times from needing an extra frame.
            if (time >= info.totalTime - 1e-5f)
            {
                Apply(1f);
                Complete();
                return;
            }
            Apply(time / info.totalTime);
        }

        /// <summary>
        /// Puts the RectTransform at the given fraction (0 to 1) of the way from start to end.
        /// </summary>
        private void Apply(float progress)
        {
            RectEffectInfo info = ChoosenEffectInfo as RectEffectInfo;
            RectTransform rect = transform as RectTransform;
            if (info == null || rect == null)
                return;
            Vector2 value = progress >= 1f ? info.end : info.start + (info.end - info.start) * progress;
            if (EffectCreaterType == EffectCreaterType.RectPosition)
                rect.anchoredPosition = value;
            else
                rect.sizeDelta = value;
        }

        private void Complete()
        {
            mIsPlaying = false;
            OnEffectCompleted?.Invoke();
        }
        #endregion
    }
}
