using System;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// The effect a UIEffectComponent is set up with: its kind and its rect values. InitWhenAwake
    /// makes the owning component use them; the component calls it in Awake.
    /// </summary>
    [Serializable]
    public class EffectCreaterInfo
    {
        public RectEffectInfo rectEffectInfo;
        public EffectCreaterType effectType;

        /// <summary>
        /// The component this info belongs to; set by UIEffectComponent.
        /// </summary>
        internal UIEffectComponent Owner { get; set; }

        /// <summary>
        /// Gives the owner this kind and, when set, these rect values as its chosen info.
        /// </summary>
        public void InitWhenAwake()
        {
            if (Owner == null)
                return;
            Owner.EffectCreaterType = effectType;
            if (rectEffectInfo != null)
                Owner.ChoosenEffectInfo = rectEffectInfo;
        }
    }
}
