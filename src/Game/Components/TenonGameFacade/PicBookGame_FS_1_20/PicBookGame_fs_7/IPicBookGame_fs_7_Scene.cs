/*
 * Scene contract for fs_7: Init, plus handlers for click, drag and drag-end input taking
 * InputData.
 */
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
        public interface IPicBookGame_fs_7_Scene
        {
            void Init();
            void Click(InputData arg0);
            void Drag(InputData arg0);
            void DragEnd(InputData arg0);
        }
}
