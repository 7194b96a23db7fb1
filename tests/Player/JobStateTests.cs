/*
 * Checks how one ManagedItemState job answers Hold, goToStart, Cancel and Remove requests, and
 * counts its activity-change notifications through a listener added before the first request.
 */
using SolneTor;
using Xunit;

namespace VelraTix.Tests.Player
{
    public class JobStateTests
    {
        private class Listener : ActivityNotifier.IStateChangeListener
        {
            public int Changes;
            public void OnActivityStateChanged() { Changes++; }
            public void OnProcessingStateChanged() { }
        }

        [Fact]
        public void HoldResumeAndCancelFollowTheJobState()
        {
            ManagedItemState job = new ManagedItemState();
            Listener listener = new Listener();
            job.AddActivityChangeListener(listener);

            // Hold on a job that never started leaves it Idle; the final count of 3 means the test
            // expects no notification here.
            job.RequestAction(ManagedItemState.Action.Hold);
            Assert.Equal(ActivityStateType.Idle, job.ActivityState);
            job.RequestAction(ManagedItemState.Action.goToStart);
            Assert.True(job.isRunning());
            job.RequestAction(ManagedItemState.Action.Hold);
            Assert.Equal(ActivityStateType.Hold, job.ActivityState);
            job.RequestAction(ManagedItemState.Action.Cancel);
            Assert.Equal(ActivityStateType.Cancelled, job.ActivityState);
            Assert.Equal(3, listener.Changes);

            // Setting the state directly puts the job in a finished state, so Remove then acts on
            // a finished job and is expected to set IsInMO.
            job.ActivityState = ActivityStateType.TormeraFinishedOk;
            job.RequestAction(ManagedItemState.Action.Remove);
            Assert.True(job.IsInMO);
        }
    }
}
