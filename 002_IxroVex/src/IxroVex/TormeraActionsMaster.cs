using System;
using System.Collections.Generic;
using System.Linq;

using ManagedInterfaces;

namespace IxroVex
{
    /// <summary>
    /// Keeps the registered activities of the tabs and whether each works. A tab is active while
    /// any of its activities is; TabActivityChanged tells the main window when that changes (on the
    /// thread that changed it).
    /// </summary>
    public class TormeraActionsMaster
    {
        public static TormeraActionsMaster Instance { get; } = new TormeraActionsMaster();

        private readonly List<PassiveAction> actions = new List<PassiveAction>();

        public event Action<ETabButtonsSelection, bool> TabActivityChanged;

        /// <summary>
        /// A passive action is one the user does not start: it only shows that the tab works.
        /// It starts inactive.
        /// </summary>
        public ITormeraAction registerPassiveAction(ETabButtonsSelection tab, string name)
        {
            PassiveAction action = new PassiveAction(this, tab);
            lock (actions)
            {
                actions.Add(action);
            }
            return action;
        }

        private bool isTabActive(ETabButtonsSelection tab)
        {
            lock (actions)
            {
                return actions.Any(a => a.Tab == tab && a.Active);
            }
        }

        private void change(PassiveAction action, bool active, bool unregister)
        {
            bool wasActive, isActive;
            lock (actions)
            {
                wasActive = isTabActive(action.Tab);
                action.Active = active;
                if (unregister)
                {
                    actions.Remove(action);
                }
                isActive = isTabActive(action.Tab);
            }
            Action<ETabButtonsSelection, bool> changed = TabActivityChanged;
            if (wasActive != isActive && changed != null)
            {
                changed(action.Tab, isActive);
            }
        }

        private class PassiveAction : ITormeraAction
        {
            private readonly TormeraActionsMaster master;

            public PassiveAction(TormeraActionsMaster master, ETabButtonsSelection tab)
            {
                this.master = master;
                Tab = tab;
            }

            public ETabButtonsSelection Tab { get; private set; }
            public bool Active { get; set; }

            public void setActionStatus(bool active)
            {
                master.change(this, active, false);
            }

            public void unregisterAction()
            {
                master.change(this, false, true);
            }
        }
    }
}
