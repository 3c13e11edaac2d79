/*
 * Runs as an ECS system once Finish activates it; each OnExecute syncs every entrance widget's
 * visibility with the app state and turns taps, flagged by the button listener, into FSM state
 * changes.
 */
using System.Collections.Generic;
using Jalnera.Applications.Interfaces;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine.UI;

namespace Jalnera.Applications.IOC
{
    /// <summary>
    /// The "MenusSystem": every frame it shows the menus' entrance widgets while the main screen is
    /// the app's state, and hides them elsewhere; tapping an entrance opens its view by moving the
    /// app to the menu's state (RelateStateName), remembering the state it came from.
    /// </summary>
    public class MenusContainer : ContainerIOC, IEntitasSystem
    {
        private List<IEntitasComponent> mMenus;

        public override void Finish()
        {
            base.Finish();
            FinessECS.Active(this);
        }

        public void OnExecute(ref IEntitasSystem system, int time)
        {
            AppFSMComponent appFSM = FinessECS.SearchComponent<AppFSMComponent>(GameLauncher.APP_FSM);
            // With no current state, int.MaxValue is compared instead of a state name.
            int state = appFSM.FSM.Current != null ? appFSM.FSM.Current.StateName : int.MaxValue;
            // IsChanged is not cleared here, so while it stays set the menu list is fetched again
            // every frame.
            if (IsChanged || mMenus == null)
                mMenus = FinessECS.GetComponents("MenuEntrance");
            foreach (var item in mMenus)
            {
                var menu = (IMenuEntrance)item;
                bool isShow = menu.IsOpenEntrance && state == (int)EnumApplicationState.MainestPage;
                // Opening or closing happens only when the wanted visibility differs from the
                // recorded one.
                if (isShow != menu.IsEntranceShowed)
                    ShowEntrance(menu, isShow);
                if (menu.IsOpenView)
                {
                    // Clearing the flag first makes one tap cause one state change, and the state
                    // left behind is saved before the switch.
                    menu.IsOpenView = false;
                    menu.LastRelateStateName = state;
                    appFSM.StateName = menu.RelateStateName;
                }
            }
        }

        private void ShowEntrance(IMenuEntrance menu, bool isShow)
        {
            menu.IsEntranceShowed = isShow;
            UIManager manager = UIService<UIManager>.Instance;
            if (!isShow)
            {
                manager.GetView<UIPanel>(menu.EntranceUIName, true)?.Close();
                return;
            }
            manager.OpenUI(UIArg.CreateArg(menu.EntranceUIName, menu.ViewABName, notice =>
            {
                Button button = ((UIPanel)((UINotice)notice).View).GetComponentInChildren<Button>();
                button.onClick.RemoveAllListeners();
                // The tap only sets the flag; the next OnExecute performs the state change.
                button.onClick.AddListener(() => menu.IsOpenView = true);
            }));
        }

        public string EntitasSystemName => "MenusSystem";
        public bool IsActive { get; set; }
        public bool IsChanged { get; set; }
    }
}
