using System;
using Jalnera.Applications.Data;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The main screen. Its top navigation bar (m_Topics) shows or hides on "SetTopicsVisible"; each
    /// of its buttons, named after a screen (EnumApplicationState), goes to that screen. Its lit
    /// background is the view process "lightMainestBg" of the mapper "mainest".
    /// </summary>
    public class MainestPage : UIPage
    {
        [SerializeField]
        private GameObject m_Topics;
        [SerializeField]
        private ViewProcess m_LightMainestBg;

        protected override void Init()
        {
            base.Init();
            IOCManager.SetAppoint<INotice>(this, SetTopicsVisible, "Notice");
            foreach (var button in m_Topics.GetComponentsInChildren<Button>(true))
            {
                int state = (int)Enum.Parse(typeof(EnumApplicationState), button.name);
                button.onClick.AddListener(() => Enter(state));
            }
            var mapper = new InfosMapper<string, ViewProcessUIInfo>();
            mapper.Add(new ViewProcessUIInfo { name = "lightMainestBg", viewProcess = m_LightMainestBg });
            "AddViewProcessMapper".Var("mainest").Var(mapper).VarEnd();
        }

        /// <summary>
        /// Goes to the screen; one that waits for its loading (ITransableWaitLoadingState) is entered
        /// through the transition, which shows its content once it is loaded.
        /// </summary>
        private static void Enter(int state)
        {
            var appFSM = FinessECS.SearchComponent<AppFSMComponent>(GameLauncher.APP_FSM);
            if (Array.Find(((StateMachine)appFSM.FSM).StateInfos, item => item.StateName == state) is ITransableWaitLoadingState)
                appFSM.TransferToNextState = state;
            else
                appFSM.StateName = state;
        }

        public void HideMainestNavWindown()
        {
            m_Topics.SetActive(false);
        }

        public void ShowMainestNavWindown()
        {
            m_Topics.SetActive(true);
        }

        private void SetTopicsVisible(ref INotice target)
        {
            bool isVisible = "SetTopicsVisible".GetVar(true);
            "SetTopicsVisible".ReleaseVars();
            if (m_Topics != null)
                m_Topics.SetActive(isVisible);
        }
    }
}
