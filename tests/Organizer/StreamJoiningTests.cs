/*
 * Checks stream joining in the post-processing queue. The first test wires the
 * CaptureTormeraComponent singleton to a PostProcessingComponent through an InterfacesCollector.
 * Its CreateCoreItem is set to build CaptureTests.CoreItem over each stream's file. The test
 * starts a pick-video session and a sound session on one stream of the fixture's server, stops
 * both, and waits until the queue adds one track. That track must be the video bytes followed by
 * the sound bytes. The finally block stops both sessions and re-initializes the singleton with an
 * empty collector. The second test runs a joiner over a part file that does not exist and expects
 * DoneWithErrors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelsaTra.Utils;
using Capture;
using CaptureCore;
using IxroVex;
using ManagedInterfaces;
using MOPComponent;
using PostProcessing;
using SolneTor;
using VelraTix.Tests.Api;
using VelraTix.Tests.Capture;
using Xunit;

namespace VelraTix.Tests.Organizer
{
    [Collection("server stand-in")]
    public class StreamJoiningTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "join-test-" + Guid.NewGuid().ToString("N"));
        private readonly StandInFixture standIn;

        public StreamJoiningTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The video of a station's stream and its sound, recorded at once by the pick-video and the
        /// sound recording sessions, are joined by the queue into one file in the music collection.
        /// </summary>
        [Fact]
        public void VideoAndSoundCapturedFromOneSourceAreJoinedIntoTheMusicCollection()
        {
            MusicCollection mo = new MusicCollection(Path.Combine(dir, "store.json")) { MusicFolders = new List<string> { Path.Combine(dir, "music") } };
            InterfacesCollector collector = new InterfacesCollector();
            collector.setInterface<IPostProcessing>(new PostProcessingComponent(mo));
            // A shared singleton, which is why the finally block re-initializes it.
            CaptureTormeraComponent component = CaptureTormeraComponent.Instance();
            UIDispatcher.Initialize();
            component.CreateCoreItem = stream => new CaptureTests.CoreItem { FilePath = stream.FilePath };
            component.initializeBussinessLogic(new TormeraInterfaces(new TormeraConfig.TormeraConfig(), collector), false);
            CaptureSessionInfo info = new CaptureSessionInfo { SiteSourceKey = standIn.Server.BaseUrl + "stream/st1" };
            PickVideoSession video = null;
            SoundRecordingWithTaggingSession sound = null;
            try
            {
                // A stream an earlier test stopped may hold its feature until its end is handled.
                CaptureTests.Pump(() => (video = video ?? component.StartPickVideoSession(info)) != null && (sound = sound ?? component.StartSoundRecordingWithTaggingSession(info)) != null, 5000);
                // Waits for one captured video item and more than 8000 bytes of sound before
                // stopping.
                CaptureTests.Pump(() => video.CapturedItems.Count == 1 && sound.CurrentItem != null && component.GetCapturedBytes(sound.CurrentItem) > 8000, 10000);
                component.StopVideoSession();
                component.StopAudioSession();
                // Stopping both sessions hands the captures to the queue, which joins them into
                // one track.
                CaptureTests.Pump(() => mo.getTracks().Count == 1, 10000);

                string joined = mo.getTracks().Single().FilePath;
                Assert.Equal(Path.Combine(dir, "music"), Path.GetDirectoryName(joined));
                // The joined file is the video file's bytes followed by the sound file's bytes.
                Assert.Equal(File.ReadAllBytes(video.CapturedItems[0].CoreItem.FilePath).Concat(File.ReadAllBytes(sound.CurrentItem.CoreItem.FilePath)), File.ReadAllBytes(joined));
            }
            finally
            {
                component.StopVideoSession();
                component.StopAudioSession();
                // Leaves the singleton with no queue tied to this test's collection, whose
                // directory Dispose deletes.
                component.initializeBussinessLogic(new TormeraInterfaces(new TormeraConfig.TormeraConfig(), new InterfacesCollector()), false);
            }
        }

        [Fact]
        public void MissingPartEndsTheJobWithErrors()
        {
            // gone.part is never created, so the join cannot read its only part.
            AdaptiveStreamJoining_PPQJob job = new AdaptiveStreamJoining_PPQJob(
                new ConcatenatingStreamJoiner(new[] { Path.Combine(dir, "gone.part") }, Path.Combine(dir, "clip.mp4")), new CaptureCoreTormeraItemBase());

            job.startJob();
            PPQJobProgressInfo progress = new PPQJobProgressInfo();
            // Polls every 20 ms while the job is Running, up to 100 times (about 2 s), reading its
            // progress each time.
            for (int i = 0; i < 100 && job.getState() == JobStateType.Running; i++)
            {
                Thread.Sleep(20);
                job.getJobProgress(progress);
            }

            Assert.Equal(JobStateType.DoneWithErrors, job.getState());
        }
    }
}
