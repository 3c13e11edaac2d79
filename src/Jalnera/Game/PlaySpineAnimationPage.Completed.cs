using Spine;

namespace Jalnera.Game
{
    /// <summary>
    /// A page that plays its Spine animation ("animation" of tmpSpine) once when it opens, and closes
    /// when the animation has played.
    /// </summary>
    public partial class PlaySpineAnimationPage
    {
        /// <summary>
        /// The animation has played: the page stops listening and closes.
        /// </summary>
        private void Completed(TrackEntry trackEntry)
        {
            tmpSpine.state.Complete -= Completed;
            Close();
        }
    }
}
