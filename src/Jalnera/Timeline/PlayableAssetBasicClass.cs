using UnityEngine;
using UnityEngine.Playables;

namespace Jalnera.Timeline
{
    /// <summary>
    /// A timeline clip asset that keeps the graph and the owner (the director's object) it last made
    /// its playable for. (The type's own file name, PlayableAssetBasic.cs, holds the timeline helper.)
    /// </summary>
    public abstract class PlayableAssetBasic : PlayableAsset
    {
        protected PlayableGraph _graph;
        protected GameObject _owner;

        /// <summary>
        /// The owner of the last CreatePlayable, or null before one.
        /// </summary>
        internal GameObject Owner
        {
            get { return _owner; }
        }
    }
}
