namespace Jalnera.Game
{
    /// <summary>
    /// The ids of the app's data proxies in DataManager.
    /// </summary>
    public enum DataProxyType
    {
        Profile = 200,
        GameSettings = 206,
        Modules = 207,
        EnvelopMission = 208,
        Application = 210
    }
}
