/*
 * VideoGame3 scene contract: initialize, react to a clicked GameObject, and refresh.
 */
using Jalnera.Framework.Cores.Interacters;
using UnityEngine.UI;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame3
{
    public interface IVideoGame3Scene
    {
        void Init();
        void ClickGo(GameObject go);
        void Refresh();
    }
}
