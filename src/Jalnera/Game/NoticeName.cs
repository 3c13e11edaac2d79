/*
 * Integer ids of mini-game notices, consecutive from 4001 to 4008, apart from the 410s and 3000s
 * used by the other notice lists.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// The notices of the mini-games.
    /// </summary>
    public static class NoticeName
    {
        public const int NoticeInput = 4001;
        public const int GuideObjectClose = 4002;
        public const int PlenishGameBg = 4003;
        public const int MissionFinished = 4004;
        public const int GameCheckOpenLoad = 4005;
        public const int Game_QuickPassGame = 4006;
        public const int GameDestroy = 4007;
        public const int SuccessAnim = 4008;
    }
}
