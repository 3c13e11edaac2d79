/*
 * Exposes a public list of AnswerPicInfo_WordCard1 answer slots for other code to reach.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    //单词卡级别2的答案列表
    public class FourAnsList_WordCard1 : MonoBehaviour
    {
        public List<AnswerPicInfo_WordCard1> AnsList;

    }
}
