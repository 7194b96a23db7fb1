/*
 * Checks that TabActivityChanged for a tab reports it active once any of its passive actions is
 * active, and inactive only when none is, raising an event only on a change.
 */
using System.Collections.Generic;
using IxroVex;
using ManagedInterfaces;
using Xunit;

namespace VelraTix.Tests.Start
{
    public class TabActivityAndReorderTests
    {
        [Fact]
        public void TabIndicatorFollowsAnyOfItsActions()
        {
            var changes = new List<bool>();
            TormeraActionsMaster.Instance.TabActivityChanged += (tab, active) => { if (tab == ETabButtonsSelection.TBS_DVD) changes.Add(active); };
            ITormeraAction first = TormeraActionsMaster.Instance.registerPassiveAction(ETabButtonsSelection.TBS_DVD, "first");
            ITormeraAction second = TormeraActionsMaster.Instance.registerPassiveAction(ETabButtonsSelection.TBS_DVD, "second");

            first.setActionStatus(true);
            second.setActionStatus(true);
            first.setActionStatus(false);
            second.unregisterAction();
            first.unregisterAction();

            // Trace: first on gives true; second on and first off change nothing while one action
            // is still active; unregistering second gives false; unregistering first gives no
            // event.
            Assert.Equal(new[] { true, false }, changes);
        }
    }
}
