/*
 * Added jobs start out scheduled and get an immediate check. From then on the dispatcher timer
 * repeats the check every ten seconds, only while the list holds jobs. Each check finishes jobs
 * whose end has passed and hands due scheduled jobs to the ripper manager, which may refuse them.
 * Finish is shared by the check, Cancel and Stop. It halts the download only for a running job,
 * then records the stop code and removes the job.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// Starts the planned recordings when their time comes and stops them at their end; checks
    /// every 10 seconds.
    /// </summary>
    public class RecordingTimerScheduler
    {
        private readonly RipperManager _ripperManager;
        private readonly List<RecordingTimerJob> _jobs = new List<RecordingTimerJob>();
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread it was created on; Add starts it,
        /// and Check or Stop stops it.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };

        public RecordingTimerScheduler(RipperManager ripperManager)
        {
            _ripperManager = ripperManager;
            _timer.Tick += (sender, e) => Check();
        }

        public void Add(RecordingTimerJob job)
        {
            // Resetting status and stop code lets a job that finished before be scheduled again.
            job.RecordingStatus = eRecordingTimerStatus.scheduled;
            job.StopCode = eRecordingTimerStopCode.none;
            _jobs.Add(job);
            _timer.Start();
            // Checking at once starts a job that is already due without waiting up to ten seconds
            // for the first tick.
            Check();
        }

        /// <summary>
        /// Cancels a job; a running one stops recording.
        /// </summary>
        public void Cancel(RecordingTimerJob job)
        {
            Finish(job, eRecordingTimerStopCode.cancelled);
        }

        public void Stop()
        {
            _timer.Stop();
            // Cancel removes jobs from _jobs, so the loop runs over a copy; enumerating _jobs
            // itself would throw InvalidOperationException.
            new List<RecordingTimerJob>(_jobs).ForEach(Cancel);
        }

        private void Check()
        {
            DateTime now = DateTime.Now;
            foreach (RecordingTimerJob job in new List<RecordingTimerJob>(_jobs))
            {
                if (job.End <= now)
                {
                    // A running job whose end has passed ends as finished; a scheduled or starting
                    // one ends as time_expired, e.g. a job added after its end time.
                    Finish(job, job.RecordingStatus == eRecordingTimerStatus.running ? eRecordingTimerStopCode.finished : eRecordingTimerStopCode.time_expired);
                }
                else if (job.RecordingStatus == eRecordingTimerStatus.scheduled && job.Start <= now)
                {
                    // Marking the job starting before the call keeps later ticks from starting it
                    // again, since only scheduled jobs are started.
                    job.RecordingStatus = eRecordingTimerStatus.starting;
                    if (!_ripperManager.StartRecTimerItem(job))
                    {
                        // A refused job leaves the list with its status still starting and no stop
                        // code set.
                        _jobs.Remove(job);
                    }
                }
            }
            if (_jobs.Count == 0)
            {
                _timer.Stop();
            }
        }

        private void Finish(RecordingTimerJob job, eRecordingTimerStopCode stopCode)
        {
            if (job.RecordingStatus == eRecordingTimerStatus.running)
            {
                // Only a running job has a download to stop; other jobs go straight to stopped.
                job.RecordingStatus = eRecordingTimerStatus.stopping;
                _ripperManager.StopDownloading(job.StreamUID);
            }
            job.RecordingStatus = eRecordingTimerStatus.stopped;
            job.StopCode = stopCode;
            // List.Remove just returns false for a job no longer held, so cancelling a finished
            // job only rewrites its status and stop code.
            _jobs.Remove(job);
        }
    }
}
