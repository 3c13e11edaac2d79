using UnityEngine;

namespace Game.Components.TenonGameFacade.ChildrenTest
{
    /// <summary>
    /// An answer card of the children's test: the answer it stands for.
    /// </summary>
    public class AnswerPicInfo : MonoBehaviour
    {
        public int AnswerID;
    }
}
