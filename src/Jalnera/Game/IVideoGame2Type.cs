using System;

namespace Jalnera.Game
{
    /// <summary>
    /// A variant of video game 2: its show, board wipe, word display, start and the answers.
    /// </summary>
    public interface IVideoGame2Type
    {
        void StartShow();
        void ShowWord(int wordIndex);
        void CaHeiBan(Action callBack);
        void GameShow();
        void GameStart();
        void ClickResult(int _id, bool isRight);
        void ErrorPass();
        void GameMove();
    }
}
