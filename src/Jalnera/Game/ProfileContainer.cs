using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The profile's requests: whether the user is a VIP ("GetIsVipPlayer"), and signing out
    /// ("SignOutWithoutUI").
    /// </summary>
    public class ProfileContainer : ContainerIOC
    {
        public const string VIP_ACTION = "v1/User/getVipInfo";
        public const int NOTICE_SIGNED_OUT = 3212;

        public override void Finish()
        {
            base.Finish();
            SetAppoint<INotice>(this, GetIsVipPlayer);
            SetAppoint<INotice>(this, SignOutWithoutUI);
        }

        private void GetIsVipPlayer(ref INotice target)
        {
            var form = new KeyValueList<string, string>();
            form.Put("user_id", ProfileNetParam.CreateFromProfile().UserID);
            Singletons<NetDistributer>.Instance.SendGET(VIP_ACTION, ref form, OnVipInfo, null);
        }

        /// <summary>
        /// Signs the user out: the user's data is cleared, then notice 3212 tells the app.
        /// </summary>
        private void SignOutWithoutUI(ref INotice target)
        {
            var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile);
            Singletons<PlayerLocalData>.Instance.CleanUserInfos(profile.OnClearDataInfo);
            NoticeManagerExtensions.SendByAppoint(NOTICE_SIGNED_OUT);
        }

        /// <summary>
        /// Keeps the answer in the profile and tells its observers.
        /// </summary>
        private void OnVipInfo(JSONObject data)
        {
            var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile);
            profile.HasVipPermissions = data.GetBoolValue("is_vip");
            profile.DataChanged();
        }
    }
}
