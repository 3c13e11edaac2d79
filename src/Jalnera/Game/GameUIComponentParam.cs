using Jalnera.Framework.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of a game's controls widget: what its back button does.
    /// </summary>
    public class GameUIComponentParam : UIArg
    {
        public UnityAction backAction;

        public GameUIComponentParam()
        {
            UIName = "GameUIComponentWidget";
            UIABName = Consts.GetUIABName("ui_game_ui_component_widget");
        }
    }
}
