namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// A message by number (Name). NoticeSender, when set, names the one receiver it is meant for.
    /// </summary>
    public interface INotice
    {
        int Name { get; }
        void SetNoticeName(int noticeName);
        INoticeSender NoticeSender { get; set; }
        /// <summary>
        /// True when the notice is for this receiver: it names no one, or names it.
        /// </summary>
        bool CheckSender(INoticeSender sender);
        /// <summary>
        /// Set by a receiver that handled the notice.
        /// </summary>
        bool IsRecivedNotice { get; set; }
    }
}
