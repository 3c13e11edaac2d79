using System;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    /// <summary>
    /// A page of the first picture-book game: its picture and its right answer.
    /// </summary>
    [Serializable]
    public class PicGame1Data
    {
        public Sprite picture;
        public int answerID;
    }
}
