/*
 * Declares the steps a VideoGame1 scene exposes. They cover clearing and loading resources,
 * speaking letters and words, two click games, moving the background, and teacher and student
 * letter writing. They also cover the write-line color and right or wrong feedback on a clicked
 * GameObject.
 */
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public interface IVideoGame1Scene
    {
        void ClearScene();
        void InitRes();
        void SpeakLetter();
        void ClickGame1();
        void ClickGame2();
        void MoveBg();
        void WriteUpLetterTeacher();
        void WriteUpLetterTeacher2();
        void StudentWrite();
        void WriteDownLetterTeacher();
        void WriteDownLetterTeacher2();
        void SpeakWord();
        void SetTeacherWriteLineColor(bool isStu = false);
        void ShowRight(GameObject go);
        void ShowWrong(GameObject go);
    }
}
