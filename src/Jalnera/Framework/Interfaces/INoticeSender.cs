/*
 * An object that sends notices; Notice.CheckSender compares a notice's NoticeSender with it.
 */
namespace Jalnera.Framework.Interfaces
{
    public interface INoticeSender
    {
        void SendNotice(INotice notice);
    }
}
