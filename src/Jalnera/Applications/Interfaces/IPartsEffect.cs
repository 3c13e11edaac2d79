/*
 * Effect contract that is both IUI and IEntitasComponent. It is configured by EffectInfo and
 * driven by a time value through EffectUpdater or Apply. It has stop, proceed, reset and
 * direct-set controls and exposes callbacks.
 */
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    public interface IPartsEffect : IUI, IEntitasComponent
    {
        TransformEffectCallbacks EffectCallbacks { get; }

        void EffectUpdater(int time);
        void SetInfo(EffectInfo info);
        void SetAutoRelease(bool value);
        void Apply(int time);
        void DirectSet();
        void Stop();
        void Proceed();
        void ResetEffect();
     }
}
