using Jalnera.Framework.Managers;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// The container that delivers notices sent through IOCManager to the handlers added for their
    /// names.
    /// </summary>
    public interface INotificationIOC
    {
        void AddNotices(NoticeDelegate onNotifcations);
        void RemoveNotice(int noticeName, NoticeDelegate onNotifcations);
    }
}
