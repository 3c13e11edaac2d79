using System;

namespace Jalnera.Game
{
    /// <summary>
    /// A question of a mini-game: what is asked and its answer.
    /// </summary>
    [Serializable]
    public class SubjectData
    {
        public string question;
        public string answer;
    }
}
