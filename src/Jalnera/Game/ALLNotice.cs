namespace Jalnera.Game
{
    /// <summary>
    /// Notice names of the app.
    /// </summary>
    public enum ALLNotice
    {
        /// <summary>
        /// Changes the app's screen: a MissionFSMNotice or a CommonValueNotice&lt;int&gt; with the state.
        /// </summary>
        MissionFSMChangeStateById = 2100,

        /// <summary>
        /// The result of a WeChat or an Alipay payment (a CommonValueNotice&lt;string&gt;), to the
        /// application proxy's observers.
        /// </summary>
        RequestWechatResult = 2101,
        RequestAlipayResult = 2102,

        /// <summary>
        /// A guide of the missions starts (a GuideNotice).
        /// </summary>
        MissionFSMState = 2103
    }
}
