using System;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// Asks the server for the user's mails (ACTION); the completion gets the list. The notice goes
    /// back to its pool once answered.
    /// </summary>
    public class MailListNotice : Notice
    {
        public const string ACTION = "v1/Mail/getList";

        public void SendGetMailList(Action<JSONObject> completion)
        {
            var form = new KeyValueList<string, string>();
            form.Put("user_id", ProfileNetParam.CreateFromProfile().UserID);
            Singletons<NetDistributer>.Instance.SendGET(ACTION, ref form, mails =>
            {
                completion?.Invoke(mails);
                Pooling<MailListNotice>.To(this);
            }, answer => Pooling<MailListNotice>.To(this));
        }
    }
}
