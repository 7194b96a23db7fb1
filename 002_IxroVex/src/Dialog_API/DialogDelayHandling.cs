/*
 * Runs a callback once the user becomes active again. UserActivityDetector events stamp the time
 * of the last user action. NotifyAfterActivity backdates that stamp and starts a one-second
 * DispatcherTimer. Each tick runs the callback only if the last action was at most one second ago.
 * Otherwise it waits for a later tick.
 */
using System;
using System.Windows.Threading;
using IxroVex.Utils;
using BelsaTra.Utils;


namespace Dialog_API
{
    public class DialogDelayHandling
    {
        private static DialogDelayHandling staticInstance;
        public bool isInited = false;

        private Action actionToTake = null;
        private DispatcherTimer timer = null;

        //user activity timing specific fields
        private DateTime dtLastUserActionUTC = DateTime.UtcNow;
        /// <summary>
        /// Guards dtLastUserActionUTC, which UserActionDetected and NotifyAfterActivity write and
        /// timer_Tick reads.
        /// </summary>
        private object lockTime = new object();

        //wait time specific fields
        private DateTime dtTimeAPIInited = DateTime.UtcNow;

        /// <summary>
        /// When true, the first tick that runs the callback also stops the timer, so the callback
        /// fires once.
        /// </summary>
        private bool autoStopTimer = true;

        internal DialogDelayHandling()
        {
            staticInstance = this;

            UserActivityDetector.Instance.OnUserActivity += new UserActivityDetector.UserActivityHandler(UserActionDetected);
        }

        ~DialogDelayHandling()
        {
            UserActivityDetector.Instance.OnUserActivity -= new UserActivityDetector.UserActivityHandler(UserActionDetected);

            KillTimer();

            staticInstance = null;
        }

        private void UserActionDetected()
        {
            lock (lockTime)
            {
                dtLastUserActionUTC = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// A null action is ignored and leaves any running timer and earlier callback in place.
        /// </summary>
        public void NotifyAfterActivity(Action actionToTake, bool autoStop = true)
        {
            if (actionToTake != null)
            {
                // Killing first keeps at most one timer and one Tick subscription alive.
                KillTimer();

                this.actionToTake = actionToTake;
                autoStopTimer = autoStop;

                lock (lockTime)
                {
                    // Backdating to the construction time makes activity from before this call too
                    // old. Only an activity event after it lets a tick fire. The exception is an
                    // instance constructed less than a second earlier.
                    dtLastUserActionUTC = dtTimeAPIInited;
                }

                timer = new DispatcherTimer();
                timer.Tick += new EventHandler(timer_Tick);
                timer.Interval = new TimeSpan(0, 0, 1);
                timer.Start();
            }
        }

        public void StopNotifyingAfterActivity()
        {
            KillTimer();
        }

        private void KillTimer()
        {
            if (timer != null)
            {
                timer.Tick -= new EventHandler(timer_Tick);
                timer.Stop();
                timer = null;
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            DateTime lastUserAction;

            lock (lockTime)
            {
                lastUserAction = dtLastUserActionUTC;
            }

            // Example: with the last action 0.4 s before the tick, the span is 0.4, not above 1,
            // so the callback runs. With 3 s, the tick returns and waits.
            TimeSpan tSpan = DateTime.UtcNow.Subtract(lastUserAction);
            if (tSpan.TotalSeconds > 1)
            {
                //no recent user activity, so wait for a while more

                return;
            }

            if (actionToTake != null)
	        {
                actionToTake();
	        }

            if (autoStopTimer)
            {
                KillTimer();
            }
        }
    }
}
