using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A slot of the lessons page's lists, holding the render of its level or lesson.
    /// </summary>
    public class LessonItemUnit : MonoBehaviour, ISlideUnit
    {
        public LessonItemRender child;

        /// <summary>
        /// Shows the slot made from the (hidden) template.
        /// </summary>
        public void Init()
        {
            gameObject.SetActive(true);
        }
    }
}
