/*
 * Kinds a view reports through uiKind; an unset view reads None.
 */
namespace Jalnera.Framework.UI
{
    public enum UIKind
    {
        None = 0,
        Widget = 1
    }
}
