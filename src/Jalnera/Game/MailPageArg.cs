using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of the mail page: the mail to show first, or none.
    /// </summary>
    public class MailPageArg : UIArg
    {
        public string MailID { get; private set; }

        public static MailPageArg CreateArg(string mailID)
        {
            MailPageArg arg = Pooling<MailPageArg>.From();
            arg.MailID = mailID;
            return arg;
        }
    }
}
