using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// The close-up (feature shot) of an instrument slot of the song play-along, to show or to take away.
    /// </summary>
    public class FeatureShotNotice : Notice
    {
        public int FeatureShotId;
    }
}
