using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// A request to the island navigation (FirstNavigationCommand): its move director, how many
    /// islands to move, and whether the islands show.
    /// </summary>
    public class NavigationNotice : Notice
    {
        public MoveDirector Director;
        public int OffsetValue;
        public bool IsVisableIsland;

        protected override void Purge()
        {
            base.Purge();
            Director = null;
            OffsetValue = 0;
            IsVisableIsland = false;
        }
    }
}
