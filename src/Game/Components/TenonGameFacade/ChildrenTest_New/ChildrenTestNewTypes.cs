/*
 * Defines question and answer kinds for the ChildrenTest_New game and the interfaces its question
 * and answer views implement. Question kinds start at 0 with StartPage, and answer kinds start at
 * 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Cores.Interacters;

namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    public enum ChildrenTestNewQuestionType
    {
        StartPage = 0,
        Pronunciation = 1,
        PronunciationAndTexts = 2,
        Texts = 3,
        TextsAndPictures = 4,
        RandomPicture = 5
    }

    public enum ChildrenTestNewAnswerType
    {
        Texts = 1,
        Pictures = 2
    }

    public interface IChildrenTestNewQueInfo
    {
        void Init(string val);
        void ControlLabaAni(bool open);
        /// <summary>
        /// showAni defaults to false and callBack to null, so callers can play a sound with no
        /// animation and no completion notice.
        /// </summary>
        void PlaySound(string s, bool showAni = false, System.Action callBack = null);
        void PlayeQuestionSound(string s, System.Action call);
        void GameCancel();

    }

    public interface IChildrenTestNewAnsInfo
    {
        void InitAns(string ans);
        void ShowRight(int id);
        void ShowWrong(int id);         
    }
     



}
