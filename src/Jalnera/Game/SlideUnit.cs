using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A reused slot of a SlideView: the index of the data it shows, its place and its size.
    /// </summary>
    public class SlideUnit : MonoBehaviour, ISlideUnit
    {
        public int ItemDataIndex { get; set; }

        public Vector2 Position2D
        {
            get { return ((RectTransform)transform).anchoredPosition; }
            set { ((RectTransform)transform).anchoredPosition = value; }
        }

        public Vector2 Size
        {
            get { return ((RectTransform)transform).rect.size; }
        }

        /// <summary>
        /// Makes the slot made from the template a plain, full-size one.
        /// </summary>
        public void Init()
        {
            transform.localScale = Vector3.one;
            ItemDataIndex = 0;
        }
    }
}
