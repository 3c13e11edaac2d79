using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// A lesson card: its name, and a lock unless the lesson can be learned.
    /// </summary>
    public class LessonsItemRender : LessonItemRender
    {
        [SerializeField] Text m_Name;
        [SerializeField] GameObject m_Lock;

        public override void UpdateContent(IItemData data)
        {
            var lesson = data as LessonViewItemData;
            m_Name.text = lesson.GetLessonName();
            m_Lock.SetActive(!lesson.ShouldLearn());
        }
    }
}
