/*
 * Holds a public list of AnswerPicInfo slots, a type from the ChildrenTest namespace.
 */
using System.Collections.Generic;
using Game.Components.TenonGameFacade.ChildrenTest;
using UnityEngine;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    //单词卡答案列表
    public class FourAnsList_WordCard : MonoBehaviour
    {
        public List<AnswerPicInfo> AnsList;
    }
}
