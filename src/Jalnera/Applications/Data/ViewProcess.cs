using UnityEngine;

namespace Jalnera.Applications.Data
{
    /// <summary>
    /// A part of a view that a process enters (shows) and exits (hides), such as a lit background.
    /// </summary>
    public class ViewProcess : MonoBehaviour
    {
        public void EnterView()
        {
            gameObject.SetActive(true);
        }

        public void ExitView()
        {
            gameObject.SetActive(false);
        }
    }
}
