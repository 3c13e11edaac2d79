using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Game;

namespace Jalnera.Framework.Net
{
    /// <summary>
    /// Base of the commands that ask the game's server: the request goes through mNetCommandSender;
    /// each answer is parsed by ParseNetResut and sent as a net result notice under ResultName.
    /// </summary>
    public abstract class NetCommand : Command
    {
        protected NetCommandSender mNetCommandSender;
        protected int mCurrentSub;

        protected abstract int ResultName { get; }

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
            mNetCommandSender = new NetCommandSender(OnNetResult);
        }

        protected abstract GameServerResult ParseNetResut(bool isOk, JSONObject res);

        private void OnNetResult(bool isOk, JSONObject res)
        {
            int sub = mNetCommandSender.GetNetTaskFromServerResult(ref res);
            GameServerResult result = ParseNetResut(isOk, res);
            "SetNetResult".Var(sub).Var(isOk).Var(result).Var(ResultName).VarEnd<INetResultNotice>("NetResultNotice");
        }
    }
}
