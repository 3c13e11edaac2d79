/*
 * Answer slot whose right or wrong feedback depends on a level number passed by the caller. Level
 * 1 only plays the plain Spine animation, level 2 plays the name with the _chang suffix and also
 * recolours Text, and any other level changes nothing.
 */
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    //单词卡选择题级别2的答案面板对象
    public class AnswerPicInfo_WordCard1 : MonoBehaviour
    {
        public int          AnswerID;
        public SpriteRenderer WordPic;
        public string       WordSoundName;
        public TextMesh      Text;

        public void CloseAllPic()
        {
        }

        /// <summary>
        /// Example: ShowRightAnswer(1) plays 2_zhengquekuang and leaves the text colour alone,
        /// while ShowRightAnswer(2) plays 2_zhengquekuang_chang and sets the colour to 49,194,33
        /// out of 255.
        /// </summary>
        public void ShowRightAnswer(int level)
        {
            //切换动画
            switch (level)
            {
                case 1:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "2_zhengquekuang", false);
                    break;
                case 2:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "2_zhengquekuang_chang", false);
                    this.Text.color = new Color(49.0f/255.0f, 194.0f/255.0f, 33.0f/255.0f);
                    break;
                default:
                    break;
            }

        }
        public void ShowWrongAnswer(int level)
        {
            //切换动画
            switch (level)
            {
                case 1:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0,  "3_cuowukuang", false);
                    break;
                case 2:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0,  "3_cuowukuang_chang", false);
                    this.Text.color = new Color(236.0f/255.0f, 62.0f/255.0f, 28.0f/255.0f);
                    break;
                default:
                    break;
            }

        }
    }
}
