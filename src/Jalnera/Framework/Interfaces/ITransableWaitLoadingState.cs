namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// A state entered through the transition: the transition tells it the middle (it is entered) and
    /// the end, and shows its content once it is no longer waiting for its loading.
    /// </summary>
    public interface ITransableWaitLoadingState
    {
        bool IsWaitingLoading { get; set; }
        void ShowStateContent();
        void OnTransitionMid(ref INotice notice);
        void OnTransitionOver(ref INotice notice);
    }
}
