/*
 * Ties the parent-center state to the ParentCenterPage view, which opens from the ui_parent_center
 * bundle.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// The parent center (ParentCenterPage).
    /// </summary>
    public class ApplicationParentsCenterState : ApplicationViewState
    {
        /// <summary>
        /// isKeepView keeps its default of false, so leaving this screen releases the view and
        /// unloads its bundle.
        /// </summary>
        public ApplicationParentsCenterState() : base((int)EnumApplicationState.ParentsCenterPage, "ParentCenterPage", "ui_parent_center")
        {
        }
    }
}
