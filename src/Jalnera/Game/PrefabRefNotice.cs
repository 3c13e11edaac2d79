/*
 * A pooled notice that sends a game out as both the carried prefab and the sender.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// A game's ready notice that carries the game.
    /// </summary>
    public class PrefabRefNotice : Notice
    {
        public IGamePrefab Prefab { get; private set; }

        public void SendRef(GameFoundation game, int readyNoticeName)
        {
            Prefab = game;
            NoticeSender = game;
            this.Send(readyNoticeName, false);
        }

        protected override void Purge()
        {
            // Clears the game so that a reused notice no longer holds it.
            base.Purge();
            Prefab = null;
        }
    }
}
