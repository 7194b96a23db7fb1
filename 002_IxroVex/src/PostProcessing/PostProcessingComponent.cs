using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelsaTra.Utils;
using IxroVex;
using ManagedInterfaces;
using MOPComponent;
using SolneTor;

namespace PostProcessing
{
    /// <summary>
    /// The post-processing queue: jobs (downloads, joins, recordings) run one after another on a
    /// worker thread; each has a row in the queue view while it is queued. A job that ends Done
    /// writes its result into its item data and the file made goes into the music collection.
    /// The item's state follows the job: WaitingForSave while queued, Processing and Running while
    /// it runs, then Finished and TormeraFinishedOk once in the collection, or Failed (Cancelled
    /// when stopped) and Idle. A job whose item is held or cancelled (its state no longer Running)
    /// is stopped and ends Idle with the state the item was given; one cancelled while queued
    /// (no longer processing) never starts.
    /// </summary>
    public class PostProcessingComponent : ITormeraComponent, IPostProcessing
    {
        private const int pollMilliseconds = 250;

        private class QueueEntry
        {
            public PPQJob job;
            public TormeraItemData data;
            public PPQGuiItem row;
        }

        private readonly MusicCollection mo;
        private readonly object sync = new object();
        private readonly List<QueueEntry> queue = new List<QueueEntry>();
        private Thread worker;
        private volatile bool shuttingDown;

        public PostProcessingComponent(MusicCollection mo)
        {
            this.mo = mo;
        }

        void ITormeraComponent.initializeComponent(ITormeraSettings tormeraSettings)
        {
        }

        void ITormeraComponent.getInterfaces(InterfacesCollector collector)
        {
            collector.setInterface<IPostProcessing>(this);
        }

        bool ITormeraComponent.initializeBussinessLogic(ITormeraInterfaces tormeraInterfaces, bool appWasStartedByICE)
        {
            AllSubscribedPodcasts.Instance.postProcessing = this;
            return true;
        }

        void ITormeraComponent.onNotificationFromKernel(ETormeraNotifications notification)
        {
        }

        /// <summary>
        /// Stops the running job; queued jobs stay unstarted.
        /// </summary>
        void ITormeraComponent.uninitializeComponent()
        {
            shuttingDown = true;
            AllSubscribedPodcasts.Instance.postProcessing = null;
            Thread running = worker;
            if (running != null)
                running.Join(5000);
        }

        IComponentThreadSafeOperations ITormeraComponent.getComponentThreadSafeOperations()
        {
            return null;
        }

        /// <summary>
        /// Episodes go into the first music folder (the user's music folder when none is set).
        /// </summary>
        public void AddPodcastItem(PodcastItemState state, IPodcastItem4PPQ item)
        {
            TormeraItemData data = new TormeraItemData(SourceType.Unknown);
            data.DescriptionInPPQ = item.getDescription();
            addJob(new PodcastDownload_PPQJob(item, musicFolder()), data, state);
        }

        private string musicFolder()
        {
            return mo.MusicFolders.FirstOrDefault() ?? Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
        }

        /// <summary>
        /// Queues the job behind the others and shows its row.
        /// </summary>
        public void addJob(PPQJob job, TormeraItemData data, ManagedItemState state)
        {
            QueueEntry entry = new QueueEntry() { job = job, data = data, row = new PPQGuiItem(data, state, IntPtr.Zero) };
            state.ProcessingState = ProcessingStateType.WaitingForSave;
            PPQDataModel.Instance.AddItemsToGui(new List<PPQGuiItem>() { entry.row });
            lock (sync)
            {
                queue.Add(entry);
                if (worker == null)
                {
                    worker = new Thread(runQueue) { IsBackground = true, Name = "PostProcessingQueue" };
                    worker.Start();
                }
            }
        }

        /// <summary>
        /// Jobs of the given kind queued or running.
        /// </summary>
        public int getNumberOfJobs<T>() where T : PPQJob
        {
            lock (sync)
                return queue.Count(entry => entry.job is T);
        }

        private void runQueue()
        {
            while (!shuttingDown)
            {
                QueueEntry entry;
                lock (sync)
                {
                    if (queue.Count == 0)
                    {
                        worker = null;
                        return;
                    }
                    entry = queue[0];
                }
                runJob(entry);
                lock (sync)
                {
                    queue.Remove(entry);
                }
                PPQDataModel.Instance.RemoveItemsFromGui(new List<PPQGuiItem>() { entry.row });
            }
            lock (sync)
                worker = null;
        }

        /// <summary>
        /// A job that cannot start ends here; others are polled until they end (or the program
        /// closes or their item is held or cancelled, which stops them). Their progress goes to
        /// the row.
        /// </summary>
        private void runJob(QueueEntry entry)
        {
            PPQJobProgressInfo progress = new PPQJobProgressInfo();
            ManagedItemState state = entry.row.TormeraItem;
            ActivityStateType end = ActivityStateType.Failed;
            if (!state.IsProcessing)
            {
                return;
            }
            try
            {
                state.ProcessingState = ProcessingStateType.Processing;
                state.ActivityState = ActivityStateType.Running;
                entry.row.Notify("TormeraItem");
                if (entry.job.getState() == JobStateType.waitingToDo && !entry.job.startJob())
                {
                    Logger.Instance().WriteLog(LogLevels.ERROR, "PostProcessing: job could not start: " + entry.data.DescriptionInPPQ);
                }
                else
                {
                    while (!isFinished(entry.job.getState()))
                    {
                        if (shuttingDown || !state.isRunning())
                        {
                            entry.job.stopJob();
                            break;
                        }
                        Thread.Sleep(pollMilliseconds);
                        entry.job.getJobProgress(progress);
                        entry.row.StatusText = progress.statusText;
                        entry.row.Progress = progress.progress;
                    }
                    if (entry.job.getState() == JobStateType.Done)
                    {
                        entry.job.writeJobResultTo(entry.data);
                        if (!string.IsNullOrEmpty(entry.data.currentFilePath) && File.Exists(entry.data.currentFilePath) && addToCollection(entry.data))
                            end = ActivityStateType.TormeraFinishedOk;
                    }
                    else if (!state.isRunning())
                    {
                        end = state.ActivityState;
                    }
                    else if (entry.job.getState() == JobStateType.Interupted)
                    {
                        end = ActivityStateType.Cancelled;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "PostProcessing: job failed: " + ex.Message);
            }
            finally
            {
                entry.job.releaseJob();
            }
            try
            {
                // Success is told once the item has finished processing, a failure while it still
                // processes (PodcastItemState reports it only then).
                if (end == ActivityStateType.TormeraFinishedOk)
                {
                    state.ProcessingState = ProcessingStateType.Finished;
                    state.ActivityState = end;
                }
                else
                {
                    state.ActivityState = end;
                    state.ProcessingState = ProcessingStateType.Idle;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "PostProcessing: a listener of " + entry.data.DescriptionInPPQ + " failed: " + ex.Message);
            }
        }

        /// <summary>
        /// A file made outside the music folders (a recording, a join) moves into the first one
        /// first. A file the collection does not take (not a media file) counts as filtered.
        /// </summary>
        private bool addToCollection(TormeraItemData data)
        {
            string folder = musicFolder();
            if (!mo.MusicFolders.Concat(new[] { folder }).Any(f => MusicCollection.isInFolder(data.currentFilePath, f)))
            {
                Directory.CreateDirectory(folder);
                string target = Path.Combine(folder, Path.GetFileName(data.currentFilePath));
                File.Move(data.currentFilePath, target);
                data.currentFilePath = target;
            }
            if (mo.addFile(data.currentFilePath) != null)
                return true;
            PPQCountersAndStatus.Instance.FilteredCounter++;
            return false;
        }

        private static bool isFinished(JobStateType state)
        {
            return state == JobStateType.Done || state == JobStateType.DoneWithErrors || state == JobStateType.Interupted;
        }
    }
}
