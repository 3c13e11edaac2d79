/*
 * Defines three positions (left 0, middle 1, right 2) and the scene contract: Init, then click,
 * drag and drag-end handlers taking InputData.
 */
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public enum PicBookGame_3_Pos
    {
        left = 0,
        middle = 1,
        right = 2
    }
    public interface IPicBookGame_3_Scene
    {
        void Init();
        void Click(InputData arg0);
        void Drag(InputData arg0);
        void DragEnd(InputData arg0);
    }
}
