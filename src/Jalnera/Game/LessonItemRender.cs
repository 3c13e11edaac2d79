using Jalnera.Applications.Data;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// What a lesson list's slot shows: its data, in a part that plays in and out (ItemViewProcess).
    /// </summary>
    public abstract class LessonItemRender : MonoBehaviour
    {
        [SerializeField] ViewProcess m_ItemViewProcess;

        public ViewProcess ItemViewProcess { get { return m_ItemViewProcess; } }

        public abstract void UpdateContent(IItemData data);
    }
}
