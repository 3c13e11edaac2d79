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

        public void Dispose()
        {
            spriteFristPage = null;
        }
    }
}
