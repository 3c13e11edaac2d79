using System.Collections.Generic;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The word cards' home: a button for each category (named after it) that opens the category's
    /// cards in WordCardTablePage. The categories' card sounds can play while it is up. The main
    /// screen's top bar hides while it is open; its back button returns to the main screen.
    /// </summary>
    public class WordHomeCardPage : UIPage
    {
        [SerializeField] List<ClassifyInfoResource> m_Classifies;
        [SerializeField] Button m_ClassifyButton;
        List<AudioClip> mClips = new List<AudioClip>();

        protected override void Init()
        {
            base.Init();
            foreach (var classify in m_Classifies)
            {
                Button button = Instantiate(m_ClassifyButton, m_ClassifyButton.transform.parent, false);
                button.name = classify.typeName;
                button.GetComponentInChildren<Text>().text = classify.typeName;
                button.onClick.AddListener(() => OpenCardTable(classify));
                classify.classifyList.ForEach(card => mClips.Add(card.cardWordAudio));
            }
            m_ClassifyButton.gameObject.SetActive(false);
            "ActiveAudioList".Var(mClips).VarEnd<ISoundNotice>("SoundNotice");
        }

        protected override void Purge()
        {
            base.Purge();
            "DeactiveAudioList".Var(mClips).VarEnd<ISoundNotice>("SoundNotice");
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            "ChangeTopicsWithUI".Var("WordHomeCardPage").VarEnd();
        }

        protected override void BeforePageClose()
        {
            "ChangeTopicsWithUI".Var("MainestPage").VarEnd();
            FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = (int)AppFSMState.Menu;
            base.BeforePageClose();
        }

        private void OpenCardTable(ClassifyInfoResource classify)
        {
            UIWordCardArg arg = UIWordCardArg.Create();
            arg.typeID = classify.typeID;
            arg.cardInfoRes = classify;
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("WordCardTablePage", "UISystem");
            agent.ABName = arg.UIABName;
            agent.ABUnloads = new List<string> { Consts.TailWithDotAB(arg.UIABName) };
            agent.UIEventArg = arg;
            agent.IsOpen = true;
            agent.Vaild = true;
            Close();
        }
    }
}
