using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// How the children's-song screen is entered: from a lesson, and by what (a VideoGameFlow then).
    /// </summary>
    public class ChildrenSongStateParam : IStateParam
    {
        public bool IsEntranceFromLesson { get; set; }
        public object StateChanger { get; set; }
    }
}
