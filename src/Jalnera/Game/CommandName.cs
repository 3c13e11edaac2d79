namespace Jalnera.Game
{
    /// <summary>
    /// The games' commands.
    /// </summary>
    public static class CommandName
    {
        public const int GameTimeTool = 1032;
        public const int GetTileMapBeforeGame_Game_Info = 1033;
    }
}
