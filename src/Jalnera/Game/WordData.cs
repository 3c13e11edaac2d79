using System;

namespace Jalnera.Game
{
    /// <summary>
    /// A word that a mini-game plays.
    /// </summary>
    [Serializable]
    public class WordData
    {
        public int id;
        public string word;
    }
}
