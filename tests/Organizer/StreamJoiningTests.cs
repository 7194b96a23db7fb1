using System;
using System.IO;
using System.Threading;
using CaptureCore;
using IxroVex;
using PostProcessing;
using SolneTor;
using Xunit;

namespace VelraTix.Tests.Organizer
{
    public class StreamJoiningTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "join-test-" + Guid.NewGuid().ToString("N"));

        public StreamJoiningTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void MissingPartEndsTheJobWithErrors()
        {
            AdaptiveStreamJoining_PPQJob job = new AdaptiveStreamJoining_PPQJob(
                new ConcatenatingStreamJoiner(new[] { Path.Combine(dir, "gone.part") }, Path.Combine(dir, "clip.mp4")), new CaptureCoreTormeraItemBase());

            job.startJob();
            PPQJobProgressInfo progress = new PPQJobProgressInfo();
            for (int i = 0; i < 100 && job.getState() == JobStateType.Running; i++)
            {
                Thread.Sleep(20);
                job.getJobProgress(progress);
            }

            Assert.Equal(JobStateType.DoneWithErrors, job.getState());
        }
    }
}
