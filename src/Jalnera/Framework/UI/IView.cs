namespace Jalnera.Framework.UI
{
    /// <summary>
    /// A view that UIManager opened: its name, kind and state.
    /// </summary>
    public interface IView
    {
        string openName { get; }
        UIKind uiKind { get; }
        bool IsOpen { get; }
        void Close(object sender = null, IUIEventArg arg = null);
    }
}
