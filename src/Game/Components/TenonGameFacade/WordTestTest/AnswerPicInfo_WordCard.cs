/*
 * Holds the parts of one word-card answer slot and switches its look once an answer is judged.
 * CloseAllPic hides both picture backgrounds and both pictures, while the two Show methods play a
 * feedback animation and recolour Text.
 */
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    //单词卡答案面板
    public class AnswerPicInfo_WordCard : MonoBehaviour {

        public int          AnswerID;
        public SpriteRenderer RightPicBg;
        public SpriteRenderer RightPic;
        public SpriteRenderer WrongPicBg;
        public SpriteRenderer WrongPic;
        public SpriteRenderer WordPic;
        public string       WordSoundName;
        public TextMesh      Text;

        public void CloseAllPic()
        {
            RightPicBg.gameObject.SetActive(false);
            WrongPicBg.gameObject.SetActive(false);
            RightPic.gameObject.SetActive(false);
            WrongPic.gameObject.SetActive(false);
        }

        public void ShowRightAnswer()
        {
            // Plays once (loop false) on track 0 of the first SkeletonAnimation on this object or
            // its children, replacing whatever that track was playing.
            GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "2_zhengquekuang", false);
            this.Text.color = new Color(49.0f/255.0f, 194.0f/255.0f, 33.0f/255.0f);
        }
        public void ShowWrongAnswer()
        {
             GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "3_cuowukuang", false);
            this.Text.color = new Color(236.0f/255.0f, 62.0f/255.0f, 28.0f/255.0f);
        }
    }
}
