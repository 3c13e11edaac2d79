namespace Jalnera.Timeline
{
    /// <summary>
    /// When a Delayer lets the timeline go on: after its delay time, or once its conditions hold.
    /// </summary>
    public enum DelayerClearMode
    {
        Time,
        Cond
    }
}
