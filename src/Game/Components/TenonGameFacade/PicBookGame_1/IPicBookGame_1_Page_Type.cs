/*
 * Page contract: fill upper and lower halves from PicGame1Data, handle answer clicks, reveal
 * answer.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public interface IPicBookGame_1_Page_Type
    {
        void SetPageUp(PicGame1Data data);
        void SetPageDown(PicGame1Data data);
        void ClickAns(GameObject go);
        void ShowRightAns();
    }
}
