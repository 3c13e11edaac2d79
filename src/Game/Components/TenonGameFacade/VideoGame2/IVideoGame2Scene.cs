/*
 * Declares the steps of a VideoGame2 scene, from resource setup through Step1 to Step5_3 and
 * LastStep, plus right or wrong feedback. CaHeiBan reports when it is done through its callback.
 */
using Jalnera.Framework.Cores.Interacters;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public interface IVideoGame2Scene
    {
        void InitRes();
        void ClearScene();
        void Step1();
        void Step2();
        void Step3();
        void CaHeiBan(System.Action callBack);
        void Step4();
        void Step5();
        void BeforeGame();
        void Step5_2();
        void Step5_3();

        void ShowWrong(GameObject go);
        void ShowRight(GameObject go);
        /// <summary>
        /// Returns an IEnumerator, so its body runs only as the enumerator is iterated, for example
        /// by a Unity coroutine; calling it alone does nothing.
        /// </summary>
        IEnumerator AfterGame(GameObject go);
        void HasClicked();
        void LastStep();
    }
}
