using UnityEngine;

namespace Jalnera.Timeline.Cameras
{
    /// <summary>
    /// The camera director that a timeline's camera outputs are bound to
    /// (PlayableAssitantDirector.BindingMainCamera).
    /// </summary>
    public class NimbleCameraDirector : MonoBehaviour
    {
    }
}
