using UnityEngine;

namespace Jalnera.Framework.Cores.Unity
{
    /// <summary>
    /// The water-wave effect of the games' taps, on while isWaterWave is set (nothing is drawn here).
    /// </summary>
    public class WaterWaveEffect : MonoBehaviour
    {
        private static WaterWaveEffect sInstance;

        public bool isWaterWave;

        public static WaterWaveEffect Instance
        {
            get { return sInstance != null ? sInstance : (sInstance = new GameObject("WaterWaveEffect").AddComponent<WaterWaveEffect>()); }
        }
    }
}
