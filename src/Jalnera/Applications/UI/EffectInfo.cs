using System;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// The timing of a UI effect: it waits delayStartTime seconds, then runs for totalTime seconds.
    /// </summary>
    [Serializable]
    public class EffectInfo
    {
        public float totalTime;
        public float delayStartTime;
    }
}
