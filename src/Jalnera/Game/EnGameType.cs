namespace Jalnera.Game
{
    /// <summary>
    /// The mini-games' kinds (ProxyEnMissions.GameType).
    /// </summary>
    public enum EnGameType
    {
        Normal = 0,
        SortingMastered = 4
    }
}
