using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The parent gate before the parent center: a sum and three answers. The right answer lets the
    /// parent in (the gate closes); a wrong one asks again; going back keeps the center shut
    /// (notice 3107).
    /// </summary>
    public class ParentUnlockPage : UIPage
    {
        public const int NOTICE_GATE_BACK = 3107;

        [SerializeField] Text m_Question;
        [SerializeField] Button[] m_Answers;
        int[] mValues;
        int mAnswer;

        protected override void Init()
        {
            base.Init();
            mValues = new int[m_Answers.Length];
            for (int i = 0; i < m_Answers.Length; i++)
            {
                int index = i;
                m_Answers[i].onClick.AddListener(() => OnAnswer(index));
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            Ask();
        }

        private void Ask()
        {
            int a = Random.Range(2, 10), b = Random.Range(2, 10);
            mAnswer = a + b;
            m_Question.text = a + " + " + b + " = ?";
            int right = Random.Range(0, m_Answers.Length);
            for (int i = 0; i < m_Answers.Length; i++)
            {
                mValues[i] = mAnswer + (i - right) * 3;
                m_Answers[i].GetComponentInChildren<Text>().text = mValues[i].ToString();
            }
        }

        private void OnAnswer(int index)
        {
            if (mValues[index] == mAnswer)
                Close();
            else
                Ask();
        }

        protected override void BeforePageClose()
        {
            Close();
            NoticeManagerExtensions.Dispatch(NOTICE_GATE_BACK);
        }
    }
}
