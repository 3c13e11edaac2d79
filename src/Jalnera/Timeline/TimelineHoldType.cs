namespace Jalnera.Timeline
{
    /// <summary>
    /// How a Delayer holds the timeline: Pause pauses its director.
    /// </summary>
    public enum TimelineHoldType
    {
        Pause
    }
}
