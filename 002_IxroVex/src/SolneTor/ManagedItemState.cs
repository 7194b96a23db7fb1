/*
 * Tracks two separate states of one job, its activity and its post-processing, and tells each
 * registered listener when either one really changes. Setting a state to the value it already
 * holds notifies nobody. Activity changes go through the overridable NotifyActivityListeners,
 * while processing changes call the listeners directly. RequestAction turns user actions into
 * activity changes and does nothing once the job has finished or failed.
 */
using System.Collections.Generic;

namespace SolneTor
{
    /// <summary>
    /// State of one recording or download job: the job's driver sets the states, the user requests
    /// actions, and the listeners hear of every change.
    /// </summary>
    public class ManagedItemState
    {
        public enum Action
        {
            Hold,
            Resume,
            Remove,
            Cancel,
            goToStart,
            goToStop
        }

        private readonly List<ActivityNotifier.IStateChangeListener> listeners = new List<ActivityNotifier.IStateChangeListener>();
        private ActivityStateType activityState = ActivityStateType.Idle;
        private ProcessingStateType processingState = ProcessingStateType.Idle;

        public ActivityStateType ActivityState
        {
            get { return activityState; }
            set
            {
                if (activityState != value)
                {
                    activityState = value;
                    NotifyActivityListeners();
                }
            }
        }

        public ProcessingStateType ProcessingState
        {
            get { return processingState; }
            set
            {
                if (processingState != value)
                {
                    processingState = value;
                    // The loop runs over a copy of the list, so a listener may add or remove
                    // listeners inside its callback without breaking the loop.
                    foreach (ActivityNotifier.IStateChangeListener listener in listeners.ToArray())
                    {
                        listener.OnProcessingStateChanged();
                    }
                }
            }
        }

        public bool IsProcessing
        {
            // Only WaitingForSave and Processing count as processing; Idle and Finished do not.
            get { return processingState == ProcessingStateType.WaitingForSave || processingState == ProcessingStateType.Processing; }
        }

        public bool IsFailed
        {
            get { return activityState == ActivityStateType.Failed; }
        }

        public bool IsInMO
        {
            get { return activityState == ActivityStateType.TormeraFinishedOk; }
        }

        public bool isRunning()
        {
            return activityState == ActivityStateType.Running;
        }

        /// <summary>
        /// Hold and goToStop pause a running job, Resume and goToStart run it, Remove and Cancel
        /// end a job that has not finished. A finished or failed job stays as it is.
        /// </summary>
        public void RequestAction(Action action)
        {
            // Finished and failed jobs ignore every action, so the driver's final state is never
            // overwritten by a late user request.
            if (activityState == ActivityStateType.TormeraFinishedOk || activityState == ActivityStateType.Failed)
            {
                return;
            }

            switch (action)
            {
                case Action.Hold:
                case Action.goToStop:
                    // Only a running job is put on hold; an idle or cancelled job stays as it is.
                    if (activityState == ActivityStateType.Running)
                        ActivityState = ActivityStateType.Hold;
                    break;
                case Action.Resume:
                case Action.goToStart:
                    // No check on the current state: Idle, Hold and Cancelled all become Running
                    // here.
                    ActivityState = ActivityStateType.Running;
                    break;
                case Action.Remove:
                case Action.Cancel:
                    // Processing is reset before the activity changes, so listeners hear
                    // OnProcessingStateChanged first, unless processing was already Idle, and then
                    // OnActivityStateChanged.
                    ProcessingState = ProcessingStateType.Idle;
                    ActivityState = ActivityStateType.Cancelled;
                    break;
            }
        }

        public void AddActivityChangeListener(ActivityNotifier.IStateChangeListener listener)
        {
            // A listener added twice is kept once, so it is called once for each change.
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public void RemoveActivityChangeListener(ActivityNotifier.IStateChangeListener listener)
        {
            listeners.Remove(listener);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>
        /// Subclasses can override this to change how activity changes are reported.
        /// </summary>
        protected virtual void NotifyActivityListeners()
        {
            foreach (ActivityNotifier.IStateChangeListener listener in listeners.ToArray())
            {
                listener.OnActivityStateChanged();
            }
        }
    }
}
