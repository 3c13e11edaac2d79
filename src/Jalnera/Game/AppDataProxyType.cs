namespace Jalnera.Game
{
    /// <summary>
    /// The ids of the app's data proxies in DataManager, as the app's pages name them.
    /// </summary>
    public enum AppDataProxyType
    {
        AppProfileProxy = DataProxyType.Profile,
        AppGameSettingsProxy = DataProxyType.GameSettings,
        AppModulesDataProxy = DataProxyType.Modules,
        AppEnglishTeacherDataProxy = DataProxyType.EnvelopMission,
        AppApplicationProxy = DataProxyType.Application
    }
}
