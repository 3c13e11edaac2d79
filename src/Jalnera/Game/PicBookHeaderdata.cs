using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The picture book being read: its number, its first page and its stars' scale.
    /// </summary>
    public class PicBookHeaderdata : IDispose
    {
        public int bookType;
        public int increaseCount;
        public Sprite spriteFristPage;

        /// <summary>
        /// No book is being read: the number goes back to the first book, where a new select page
        /// centres.
        /// </summary>
        public void Dispose()
        {
            bookType = 1;
            spriteFristPage = null;
        }
    }
}
