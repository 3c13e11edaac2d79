using UnityEngine;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// A window: a view that may move itself, for example onto the UI root above the pages.
    /// </summary>
    public class UIWindow : UIPanel
    {
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            transform.SetParent(parent, worldPositionStays);
        }
    }
}
