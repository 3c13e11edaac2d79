using System;
using System.Collections.Generic;

namespace Jalnera.Timeline
{
    /// <summary>
    /// The conditions of a Delayer clip.
    /// </summary>
    [Serializable]
    public class PlayableCondList
    {
        public List<PlayableCond> Conds = new List<PlayableCond>();
    }
}
