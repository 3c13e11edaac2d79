using UnityEngine.Timeline;

namespace Jalnera.Timeline
{
    /// <summary>
    /// A track of labels: each clip names its start time by its display name.
    /// </summary>
    public class TimelineLabelTrack : TrackAsset
    {
    }
}
