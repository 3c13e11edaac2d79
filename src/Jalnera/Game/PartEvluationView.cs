using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A part of the pronunciation evaluation, known by its name; it shows while it is the current
    /// part.
    /// </summary>
    public class PartEvluationView : MonoBehaviour
    {
        public string PartName;

        public void ShowPanel()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides this part; it is the current part no more.
        /// </summary>
        public void CloseFromCurrentPart(ref PartEvluationView currentPart)
        {
            gameObject.SetActive(false);
            if (currentPart == this)
                currentPart = null;
        }
    }
}
