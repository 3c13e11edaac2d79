/*
 * Sends the user's activity requests to the server: a GET to list activities and a POST to create
 * one with the notice's ActivityType. Execute tags each request with its sub-command, and
 * ParseNetResut reads that tag back from the response to decide whether to broadcast the list. The
 * command answers to id 1053, which ActivityListNotice.SendGetStoreInfo calls with
 * SUB_ADD_ACTIVITY.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Net;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// Net activity command.
    /// </summary>
    public class NetActivityCommand : NetCommand
    {
        /// <summary>
        /// Get ActivityList.
        /// </summary>
        public const int SUB_GET_ACTIVITY_LIST = 0;

        /// <summary>
        /// Add activity.
        /// </summary>
        public const int SUB_ADD_ACTIVITY = 1;

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            mCurrentSub = param.SubCommand;
            // This is null unless param is an ActivityListNotice, and only the add branch reads
            // it.
            ActivityListNotice notice = param as ActivityListNotice;

            switch(mCurrentSub)
            {
                case SUB_GET_ACTIVITY_LIST:
                    mNetCommandSender.AddFieldGET(
                        "user_id",
                        this.ProfileParamer.UserID);

                    mNetCommandSender.Action = "v1/Useractivity/getList";
                    break;
                case SUB_ADD_ACTIVITY:
                    mNetCommandSender.AddFieldPOST(
                        "user_id",
                        this.ProfileParamer.UserID);

                    mNetCommandSender.AddFieldPOST(
                        "activity_type",
                        notice.ActivityType);

                    mNetCommandSender.Action = "v1/Useractivity/create";
                    break;
            }

            // The sub-command passed here is what GetNetTaskFromServerResult recovers from the
            // reply.
            mNetCommandSender.CheckAndSendRequest(mCurrentSub);
        }

        /// <summary>
        /// Parses the net resut.
        /// </summary>
        /// <returns>The net resut.</returns>
        /// <param name="isOk">If set to <c>true</c> is ok.</param>
        /// <param name="res">Res.</param>
        protected override GameServerResult ParseNetResut(bool isOk, JSONObject res)
        {
            // result is never assigned after this line, so every path returns null.
            GameServerResult result = null;
            if(isOk)
            {
                int currentSub = mNetCommandSender.GetNetTaskFromServerResult(ref res);
                // Create replies are not broadcast. Only list replies go out, as "UpdateActivity"
                // with the raw JSON.
                if(currentSub == SUB_GET_ACTIVITY_LIST)
                { 
                    "UpdateActivity".Var(result).VarEnd<JSONObject>("GetNetJSONNotice", res, true);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the player info.
        /// </summary>
        /// <value>The player I.</value>
        private ProfileNetParam ProfileParamer
        {
            get
            {
                // Each read calls CreateFromProfile again and builds a new parameter object.
                return ProfileNetParam.CreateFromProfile();
            }
        }

        /// <summary>
        /// Gets the name of the result.
        /// </summary>
        /// <value>The name of the result.</value>
        protected override int ResultName
        {
            get
            {
                return 2147;
            }
        }

        public override int Name
        {
            get
            {
                return 1053;
            }
        }
    }
}
