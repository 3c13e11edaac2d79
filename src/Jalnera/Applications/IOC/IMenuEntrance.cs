/*
 * Describes a menu entrance component: its menu id, its current and previous related state, the
 * names of its entrance UI, view asset bundle and main view, and its open and shown flags.
 * OnChangeFromRelateState is a settable callback that receives the entrance and a bool.
 */
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using System;

namespace Jalnera.Applications.IOC
{
    public interface IMenuEntrance : IEntitasComponent
    {
        int MenuID { get; set; }
        int RelateStateName { get; set; }
        int LastRelateStateName { get; set; }
        string EntranceUIName { get; }
        string ViewABName { get; set; }
        string MainViewName { get; set; }
        bool IsOpenEntrance { get; set; }
        bool IsOpenView { get; set; }
        bool IsViewShowed { get; set; }
        bool IsEntranceShowed { get; set; }
        bool IsDirectOpen { get; set; }
        Action<IMenuEntrance, bool> OnChangeFromRelateState { get; set; }

    }
}
