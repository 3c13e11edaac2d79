/*
 * Carries a network result: which sub-request it answers, whether it succeeded, and the server
 * result; Purge clears all three.
 */
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class NetResultNotice : Notice, INetResultNotice
    {
        public int NetSub { get; set; }
        public bool IsOk { get; set; }
        public GameServerResult Result { get; set; }

        protected override void Purge()
        {
            base.Purge();
            NetSub = 0;
            IsOk = false;
            Result = null;
        }
    }
}
