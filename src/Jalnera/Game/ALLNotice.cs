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
        MissionFSMChangeStateById = 2100
    }
}
