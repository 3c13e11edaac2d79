using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// A letter (a word of the lessons): its id, its name and the ids of its word sounds.
    /// </summary>
    public class LetterData
    {
        public int letterId;
        public string letterName;
        public List<int> wsIds = new List<int>();
        public int reviewGroupId;
    }
}
