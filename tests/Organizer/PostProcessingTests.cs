/*
 * Follows radio recordings through the post-processing queue into the music collection and checks
 * the queue's counters. One MP3 recording is added while its job is Running and is marked Done
 * later; a text file is added already Done. PPQCountersAndStatus is a singleton, so its counters
 * are read as a baseline first, and each ProcessingCounter change is recorded as a difference from
 * that baseline. CaptureTests.Pump drives the UI dispatcher until the items reach their final
 * states. The handler is removed in finally so it does not outlive the test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using BelsaTra.Utils;
using IxroVex;
using IxroVex.AutoRipContext;
using MOPComponent;
using PostProcessing;
using SolneTor;
using Xunit;

namespace VelraTix.Tests.Organizer
{
    public class PostProcessingTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ppq-test-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Radio recordings are handed on as RTBusinessLogic does (which does not load under Mono): a
        /// recording counts in the queue until it is Done, then moves from the recording folder into
        /// the music folder and the collection; a file the collection does not take counts as
        /// filtered and its item fails. The queue's counters follow.
        /// </summary>
        [Fact]
        public void FinishedRadioRecordingsMoveThroughTheQueueIntoTheCollection()
        {
            Directory.CreateDirectory(Path.Combine(dir, "Radio"));
            string recording = Path.Combine(dir, "Radio", "st1_1.mp3"), notMedia = Path.Combine(dir, "Radio", "st1_2.txt");
            // A few bytes that begin like the frames the other tests write, enough for the
            // collection to take the file.
            File.WriteAllBytes(recording, new byte[] { 0xFF, 0xFB, 0x90, 0x64 });
            File.WriteAllText(notMedia, "no sound");
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json")) { MusicFolders = new List<string> { Path.Combine(dir, "music") } };
            PostProcessingComponent queue = new PostProcessingComponent(mo);
            // Initialized before Pump, which runs the dispatcher that delivers the counter
            // changes.
            UIDispatcher.Initialize();
            Capture.CaptureTests.Pump(() => true, 0);
            // Baselines are needed because the singleton's counters carry values over from earlier
            // tests.
            int before = PPQCountersAndStatus.Instance.ProcessingCounter, filtered = PPQCountersAndStatus.Instance.FilteredCounter;
            List<int> queued = new List<int>();
            PropertyChangedEventHandler counted = (s, e) => { if (e.PropertyName == "ProcessingCounter") queued.Add(PPQCountersAndStatus.Instance.ProcessingCounter - before); };
            PPQCountersAndStatus.Instance.PropertyChanged += counted;
            ManagedItemState saved = new ManagedItemState(), rejected = new ManagedItemState();
            TormeraItemData data = new TormeraItemData(SourceType.Unknown) { currentFilePath = recording };
            RTRecordingItemForPPQ job = new RTRecordingItemForPPQ(data);
            // A Running job counts in the queue but is not handed on until it is Done.
            job.setState(JobStateType.Running);
            try
            {
                queue.addJob(job, data, saved);
                Assert.Equal(1, queue.getNumberOfJobs<RTRecordingItemForPPQ>());
                Assert.True(saved.IsProcessing);
                TormeraItemData other = new TormeraItemData(SourceType.Unknown) { currentFilePath = notMedia };
                RTRecordingItemForPPQ otherJob = new RTRecordingItemForPPQ(other);
                otherJob.setState(JobStateType.Done);
                queue.addJob(otherJob, other, rejected);
                job.setState(JobStateType.Done);
                // Waits up to 10 s for the text file's item to fail and for all four counter
                // changes.
                Capture.CaptureTests.Pump(() => rejected.IsFailed && queued.Count == 4, 10000);

                Assert.True(saved.IsInMO);
                Assert.Equal(ProcessingStateType.Finished, saved.ProcessingState);
                // The recording is moved into the music folder under the same file name.
                Assert.Equal(new[] { Path.Combine(dir, "music", "st1_1.mp3") }, mo.getTracks().Select(t => t.FilePath));
                Assert.False(File.Exists(recording));
                Assert.Equal(0, queue.getNumberOfJobs<RTRecordingItemForPPQ>());
                // The text file, which the collection does not take, counts once as filtered.
                Assert.Equal(filtered + 1, PPQCountersAndStatus.Instance.FilteredCounter);
                // The counter rises by one per added job, to 1 and then 2, and falls back to 0 as
                // both leave the queue.
                Assert.Equal(new[] { 1, 2, 1, 0 }, queued);
            }
            finally
            {
                PPQCountersAndStatus.Instance.PropertyChanged -= counted;
            }
        }
    }
}
