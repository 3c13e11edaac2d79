using System;
using System.Collections.Generic;
using Jalnera.Applications.UI;
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// The UIEffectComponents under this object, started by name (an effect's name is its object's).
    /// Init collects them; Clean stops them, drops the pending callbacks and forgets them.
    /// </summary>
    public class UIEffectGroup : MonoBehaviour
    {
        private List<UIEffectComponent> mEffects = new List<UIEffectComponent>();
        private List<KeyValuePair<UIEffectComponent, Action>> mPendings = new List<KeyValuePair<UIEffectComponent, Action>>();

        /// <summary>
        /// Collects the effects under this object, inactive ones too.
        /// </summary>
        public void Init()
        {
            mEffects.Clear();
            mEffects.AddRange(GetComponentsInChildren<UIEffectComponent>(true));
        }

        /// <summary>
        /// Starts every collected effect of that name; onComplete runs once when all of them have
        /// completed, at once when there is none.
        /// </summary>
        public void StartEffect(string effectName, Action onComplete = null)
        {
            List<UIEffectComponent> effects = mEffects.FindAll(effect => effect != null && effect.name == effectName);
            if (effects.Count == 0)
            {
                onComplete?.Invoke();
                return;
            }
            int remaining = effects.Count;
            // Every handler is added before any start, as an effect without info completes at once.
            foreach (UIEffectComponent effect in effects)
            {
                Action handler = null;
                handler = () =>
                {
                    effect.RemoveCompletionEvent(handler);
                    mPendings.Remove(new KeyValuePair<UIEffectComponent, Action>(effect, handler));
                    if (--remaining == 0)
                        onComplete?.Invoke();
                };
                effect.OnEffectCompleted += handler;
                mPendings.Add(new KeyValuePair<UIEffectComponent, Action>(effect, handler));
            }
            foreach (UIEffectComponent effect in effects)
                effect.StartEffect();
        }

        public void Clean()
        {
            foreach (var pending in mPendings)
                if (pending.Key != null)
                    pending.Key.RemoveCompletionEvent(pending.Value);
            mPendings.Clear();
            foreach (UIEffectComponent effect in mEffects)
                if (effect != null)
                    effect.Stop();
            mEffects.Clear();
        }
    }
}
