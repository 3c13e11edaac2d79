namespace Jalnera.Timeline
{
    /// <summary>
    /// Named times of a timeline (its labels).
    /// </summary>
    public interface ITimelineLabelManager
    {
        string[] GetLabelNames();
        bool HasLabel(string lbl);
        /// <summary>
        /// The label's time in seconds.
        /// </summary>
        double LabelTimeOf(string lbl);
    }
}
