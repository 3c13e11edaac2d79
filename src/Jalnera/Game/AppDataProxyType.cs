namespace Jalnera.Game
{
    /// <summary>
    /// The ids of the app's data proxies in DataManager, as the app's pages name them.
    /// </summary>
    public enum AppDataProxyType
    {
        AppProfileProxy = 200,
        AppGameSettingsProxy = 206,
        AppModulesDataProxy = 207,
        AppEnglishTeacherDataProxy = 208,
        AppApplicationProxy = 210
    }
}
