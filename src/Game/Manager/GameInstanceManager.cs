using System;
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Game.Manager
{
    /// <summary>
    /// Makes the mini-games: loads each game's bundle ("games/game_ID.ab", with the loading screen
    /// between games) and makes its view
    /// ("GameID"); sends the game's ready notice; then shows (or hides, as flagged) the views when
    /// the game is entered.
    /// </summary>
    public class GameInstanceManager : Singletons<GameInstanceManager>
    {
        private KeyValueList<GameObject, bool> mGames = new KeyValueList<GameObject, bool>();

        /// <summary>
        /// Makes the games' views at the position; each game's flag says whether it shows when the
        /// game is entered. The game's bundle is the missions' current one, unloaded with the game.
        /// </summary>
        public void InstanceGamePrefab(KeyValueList<int, bool> games, Vector3 position, Action onCreated)
        {
            var loader = new SimpleLoader { IsAutoRelease = true };
            loader.OnLoaded = target =>
            {
                foreach (int id in games.Keys)
                {
                    GameObject prefab = Singletons<AssetBundlesManager>.Instance.GetAsset<GameObject>(GetABName(id), "Game" + id);
                    GameObject game = UnityEngine.Object.Instantiate(prefab);
                    game.transform.position = position;
                    mGames[game] = games[id];
                    ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.E_Proxy_EnMissions).CurGameABName = GetABName(id);
                }
                onCreated?.Invoke();
            };
            foreach (int id in games.Keys)
                loader.AddABUpdate(GetABName(id), "", false);
            loader.AddABUpdate(Consts.GetUIABName("ui_assets_loading_widget", true), "", false);
            loader.StartLoad();
        }

        /// <summary>
        /// After the delay, sends the games' ready notice, then runs onReady; with a mask, the loading
        /// mark shows until then.
        /// </summary>
        public void InstanceGame(int readyNoticeName, bool is_need_mask, float delayTime, Action onReady)
        {
            if (is_need_mask)
                NormalLoadingWidget.Loading();
            new FramesTimer(delayTime, 1).Start(() =>
            {
                if (is_need_mask)
                    NormalLoadingWidget.Loaded();
                NoticeManagerExtensions.Dispatch(readyNoticeName);
                onReady?.Invoke();
            });
        }

        /// <summary>
        /// Shows the games' views (those flagged so) and hands them to the games.
        /// </summary>
        public void EnterGame()
        {
            foreach (var game in mGames.Keys)
                game.SetActive(mGames[game]);
            mGames.Clear();
        }

        private static string GetABName(int gameID)
        {
            return "games/game_" + gameID + ".ab";
        }
    }
}
