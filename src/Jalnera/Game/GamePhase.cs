using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A phase of a mini-game, linked to its game and to the phases before and after it. It plays
    /// from PhaseBegin to PhaseEnd; then the next phase begins, or, after the last, the game ends
    /// (its success animation).
    /// </summary>
    public class GamePhase : MonoBehaviour
    {
        protected GameFoundation mGame;
        protected GamePhase mNextPhase;
        protected GamePhase mPrePhase;

        public bool IsPlaying { get; private set; }

        public void InitGamePhase(ref GameFoundation game, GamePhase nextPhase, GamePhase prePhase)
        {
            mGame = game;
            mNextPhase = nextPhase;
            mPrePhase = prePhase;
        }

        public virtual void PhaseBegin(INotice notice)
        {
            IsPlaying = true;
        }

        public virtual void PhaseEnd()
        {
            IsPlaying = false;
            if (mNextPhase != null)
                mNextPhase.PhaseBegin(null);
            else
                mGame.PlaySuccessAnim();
        }
    }
}
