using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The profile's requests to the server: whether the user is a VIP ("GetIsVipPlayer").
    /// </summary>
    public class ProfileContainer : ContainerIOC
    {
        public const string VIP_ACTION = "v1/User/getVipInfo";

        public override void Finish()
        {
            base.Finish();
            SetAppoint<INotice>(this, GetIsVipPlayer);
        }

        private void GetIsVipPlayer(ref INotice target)
        {
            var form = new KeyValueList<string, string>();
            form.Put("user_id", ProfileNetParam.CreateFromProfile().UserID);
            Singletons<NetDistributer>.Instance.SendGET(VIP_ACTION, ref form, OnVipInfo, null);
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
