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
        public void JoiningJobWritesOneFileOfBothParts()
        {
            string video = Path.Combine(dir, "video.part"), audio = Path.Combine(dir, "audio.part"), joined = Path.Combine(dir, "clip.mp4");
            File.WriteAllBytes(video, new byte[] { 1, 2, 3 });
            File.WriteAllBytes(audio, new byte[] { 4, 5 });
            AdaptiveStreamJoining_PPQJob job = new AdaptiveStreamJoining_PPQJob(new ConcatenatingStreamJoiner(new[] { video, audio }, joined), new CaptureCoreTormeraItemBase());

            Assert.True(job.startJob());
            PPQJobProgressInfo progress = new PPQJobProgressInfo();
            for (int i = 0; i < 100 && job.getState() == JobStateType.Running; i++)
            {
                Thread.Sleep(20);
                job.getJobProgress(progress);
            }

            Assert.Equal(JobStateType.Done, job.getState());
            TormeraItemData data = new TormeraItemData(SourceType.Unknown);
            job.writeJobResultTo(data);
            Assert.Equal(joined, data.currentFilePath);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(joined));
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
