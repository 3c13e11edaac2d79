using System;
using System.Collections.Generic;

namespace Jalnera.Timeline
{
    /// <summary>
    /// The variables of a PlayableVarAsset.
    /// </summary>
    [Serializable]
    public class PlayableVarList
    {
        public List<PlayableVar> Vars = new List<PlayableVar>();
    }
}
