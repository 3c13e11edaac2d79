namespace Jalnera.Game
{
    /// <summary>
    /// The controllers of the games' commands.
    /// </summary>
    public static class ControllerName
    {
        public const int GameTools = 103;
        public const int GetTileMapBeforeGame = GameTools;
    }
}
