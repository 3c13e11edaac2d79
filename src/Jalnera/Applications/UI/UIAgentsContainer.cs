/*
 * Runs as an ECS system after Finish has registered the notice handler and activated it with
 * FinessECS. Each pass walks the cached agents and handles only those flagged valid, clearing the
 * flag first. Apply then settles one agent: a release wins over everything else, a close wins over
 * an open, and visibility is set last.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System.Collections.Generic;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// The "UISystem": every frame (and at once on "UpdateUIAgents") it applies the UI agents marked
    /// valid: a release closes and destroys the view, unloads its bundles and runs the release
    /// callback; a close closes it; an open opens it (loading its bundle first); the view is shown or
    /// hidden as IsViewVisible says.
    /// </summary>
    public class UIAgentsContainer : ContainerIOC, IEntitasSystem
    {
        /// <summary>
        /// This list is fetched again from FinessECS only when IsChanged is set or on the first
        /// pass.
        /// </summary>
        private List<IEntitasComponent> mAgents;

        public override void Finish()
        {
            base.Finish();
            // The handler is registered under its method's name, so that a notice can start a pass
            // right away instead of waiting for the next frame.
            SetAppoint<INotice>(this, UpdateUIAgents);
            FinessECS.Active(this);
        }

        private void UpdateUIAgents(ref INotice target)
        {
            IEntitasSystem system = this;
            OnExecute(ref system, 0);
        }

        public void OnExecute(ref IEntitasSystem system, int time)
        {
            if (IsChanged || mAgents == null)
                mAgents = FinessECS.GetComponents("UIAgent");
            foreach (var item in mAgents)
            {
                IUIAgent agent = item as IUIAgent;
                if (agent != null && agent.Vaild)
                {
                    // Because the flag is cleared before Apply, each request is handled once, and
                    // the agent has to be marked valid again before it is looked at again.
                    agent.Vaild = false;
                    Apply(agent);
                }
            }
        }

        private void Apply(IUIAgent agent)
        {
            UIManager manager = UIService<UIManager>.Instance;
            if (agent.WillRelease)
            {
                // A release returns early after clearing all three flags, so an open or close set
                // in the same pass is dropped.
                agent.WillRelease = agent.IsOpen = agent.IsClose = false;
                manager.ReleaseUI(agent.UIName);
                List<string> unloads = agent.ABUnloads;
                Singletons<AssetBundlesManager>.Instance.UnloadABList(ref unloads, true);
                agent.OnUIReleaseCallback?.Invoke();
                agent.OnUIReleaseCallback = null;
                return;
            }
            UIPanel view = manager.GetView<UIPanel>(agent.UIName, false);
            if (agent.IsClose)
            {
                // Both flags are cleared here, so an open requested together with a close is
                // discarded.
                agent.IsClose = agent.IsOpen = false;
                if (view != null && view.IsOpen)
                    view.Close(agent.UISender);
            }
            else if (agent.IsOpen && (view == null || !view.IsOpen))
            {
                // An event arg supplied on the agent is used as it is; otherwise one is built from
                // the agent's UI name and bundle name.
                IUIEventArg arg = agent.UIEventArg ?? UIArg.CreateArg(agent.UIName, agent.ABName);
                arg.LoadedCallBack = agent.OnUIOpenCallback;
                manager.OpenUI(agent.UISender, arg);
            }
            // IsOpen is read again after the close or open above, so a view that has just been
            // closed is left as it is.
            if (view != null && view.IsOpen)
                view.gameObject.SetActive(agent.IsViewVisible);
        }

        public string EntitasSystemName => "UISystem";
        public bool IsActive { get; set; }
        public bool IsChanged { get; set; }
    }
}
