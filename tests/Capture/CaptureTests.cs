/*
 * Tests drive the capture component's sessions on the test thread's WPF dispatcher. The
 * constructor prepares that dispatcher and has the component build plain CoreItems instead of the
 * WPF item model. Pump runs the dispatcher until a condition holds or a timeout passes, so work
 * the sessions post gets done before the assertions read their state. The tests cover save-all
 * ordering and aging, several sessions at once, the licence's recording limit against a local HTTP
 * stream, a sound recording that gets no data, and the recording feedback states.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using BelsaTra.Utils;
using Capture;
using CaptureCore;
using ManagedInterfaces;
using Xunit;

namespace VelraTix.Tests.Capture
{
    public class CaptureTests
    {
        /// <summary> The item model without its WPF pictures (Mono has no PresentationCore). </summary>
        internal class CoreItem : ICaptureCoreItem
        {
            public System.Collections.Generic.Dictionary<string, string> DebugInfo { get; set; }
            public int VariancePercentage { get; set; }
            public VideoCaptureStatus VideoCaptureStatus { get; set; }
            public string SiteHintName { get; set; }
            public MovieNameQuality MovieNameQuality { get; set; }
            /// <summary>
            /// Get-only and built here as the concrete VideoRecordingFeedback, because the feedback
            /// test casts it back to that type to read its flags.
            /// </summary>
            public IVideoRecordingFeedback VideoRecordingFeedback { get; } = new VideoRecordingFeedback();
            public ICaptureCoreItemTags Tags { get; set; }
            public string FilePath { get; set; }
            public bool HasRecordedDuration { get; set; }
            public long RecordedDuration { get; set; }
            public bool IsNoMoreAvailable { get; set; }
            public SolneTor.TormeraItemData ItemData4PPQ { get; } = new SolneTor.TormeraItemData(SolneTor.SourceType.Unknown);
            public string GetFilePathForJoining() { return FilePath; }
        }

        public CaptureTests()
        {
            UIDispatcher.Initialize();
            // xUnit builds a new class instance per test, so this factory is set again before each
            // test; component-made items then carry only the stream's file path.
            CaptureTormeraComponent.Instance().CreateCoreItem = stream => new CoreItem { FilePath = stream.FilePath };
        }

        /// <summary> Runs the test thread's dispatcher until the condition holds or the time is up. </summary>
        internal static void Pump(Func<bool> until, int timeoutMs)
        {
            DispatcherFrame frame = new DispatcherFrame();
            DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            // The condition and the deadline are checked only on these 20 ms ticks, so Pump
            // returns no sooner than one tick and may overrun the timeout by up to one.
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(20) };
            timer.Tick += (s, e) => { if (until() || DateTime.Now > deadline) frame.Continue = false; };
            timer.Start();
            // Blocks here, processing queued dispatcher work, until a tick clears Continue. A
            // timeout does not throw, so each caller asserts the state itself afterwards.
            Dispatcher.PushFrame(frame);
            timer.Stop();
        }

        [Fact]
        public void SaveAllKeepsTheNewestFiveAndAgesOutFinishedItems()
        {
            SaveAllVideoSession session = new SaveAllVideoSession(CaptureTormeraComponent.Instance(), 1);
            // Six items with no core item, sent in creation order 0 to 5.
            CapturedItem[] items = Enumerable.Range(0, 6).Select(i => new CapturedItem(null)).ToArray();
            foreach (CapturedItem item in items)
                session.OnStreamCreated(item);
            Pump(() => session.CapturedItems.Count == 5 && session.CapturedItems[0] == items[5], 2000);
            // The session keeps five, newest first: items[0], the oldest, is dropped, leaving 5,
            // 4, 3, 2, 1.
            Assert.Equal(items.Skip(1).Reverse(), session.CapturedItems);
            Assert.False(session.WaitingForItems);

            // The finished state is set before OnStreamFinished is called; the item then ages out
            // asynchronously, which is why Pump waits up to 4 s.
            items[5].TormeraItem.ActivityState = SolneTor.ActivityStateType.TormeraFinishedOk;
            session.OnStreamFinished(items[5]);
            Pump(() => !session.CapturedItems.Contains(items[5]), 4000);
            Assert.Equal(items.Skip(1).Take(4).Reverse(), session.CapturedItems);
        }

        [Fact]
        public void PickThenScreenRecordingThenSaveAllRunInOneSessionBesideSoundRecording()
        {
            string source = Path.GetTempFileName();
            // 250 MPEG-TS packets of 188 bytes; the frame count asserted below equals this packet
            // count.
            File.WriteAllBytes(source, new byte[188 * 250]);
            CaptureTormeraComponent component = CaptureTormeraComponent.Instance();
            CaptureSessionInfo site = new CaptureSessionInfo { SiteSourceKey = source, SiteName = "Site" };
            // The sound session starts first, so the video sessions run beside it. The checks
            // below confirm it keeps an item separate from the save-all one.
            SoundRecordingWithTaggingSession sound = component.StartSoundRecordingWithTaggingSession(site);

            Assert.NotNull(component.StartPickVideoSession(site));
            Assert.NotNull(component.StartRecordScreenSession(false, site));
            SaveAllVideoSession saveAll = component.StartSaveAllSession(site);
            Assert.NotNull(saveAll);
            // Waits until save-all holds one item that has received a capture status; stopping
            // earlier could leave VideoCaptureStatus null.
            Pump(() => saveAll.CapturedItems.Count == 1 && saveAll.CapturedItems[0].CoreItem.VideoCaptureStatus != null, 4000);
            component.StopVideoSession();
            component.StopAudioSession();

            ICaptureCoreItem item = saveAll.CapturedItems.Single().CoreItem;
            Assert.Equal("Site", item.SiteHintName);
            Assert.Equal(250, item.VideoCaptureStatus.capturedVideoFrames_byCapturer);
            Assert.NotNull(sound.CurrentItem);
            Assert.NotSame(item, sound.CurrentItem.CoreItem);
            File.Delete(source);
        }

        [Fact]
        public void ScreenRecordingStopsAtTheLicencesMaximumDuration()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint to
            // build the stream URL.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Thread serving = new Thread(() =>
            {
                // An endless live stream: 60 s of frames every 100 ms until the capture hangs up.
                using (TcpClient client = server.AcceptTcpClient())
                using (NetworkStream net = client.GetStream())
                {
                    // A write fails with IOException only once the capture closes the connection;
                    // that is the sole way this loop ends, which the final Join relies on.
                    try
                    {
                        byte[] header = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: video/mp2t\r\n\r\n");
                        net.Write(header, 0, header.Length);
                        byte[] chunk = new byte[188 * 25 * 60];
                        while (true)
                        {
                            net.Write(chunk, 0, chunk.Length);
                            Thread.Sleep(100);
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
            }) { IsBackground = true };
            serving.Start();

            CaptureTormeraComponent component = CaptureTormeraComponent.Instance();
            // The license limit is asserted first, since the cleanup the test waits for depends on
            // it.
            Assert.Equal(600, component.GetMaxRecordingDurationByLicense());
            string url = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/live.ts";
            RecordScreenVideoSession session = component.StartRecordScreenSession(true, new CaptureSessionInfo { SiteSourceKey = url, IsMethod = true });
            Assert.NotNull(session);
            Pump(() => session.IsState_Recording, 5000);
            Assert.True(session.IsState_Recording);
            Pump(() => session.IsState_Cleanup, 10000);
            // Stopping the listener ends only new accepts; the connection already accepted stays
            // open until the capture closes it.
            server.Stop();

            Assert.True(session.IsState_Cleanup);
            Assert.True(session.HasRecordingReachedMaxDuration());
            // The serving thread finishes only after its write fails, so a timely Join shows the
            // capture dropped the stream.
            Assert.True(serving.Join(5000), "the capture did not hang up the live stream");
        }

        [Fact]
        public void SoundRecordingReportsNoDataWhenTheBackendDeliversNone()
        {
            // GetTempFileName creates an empty file, so the backend reading it gets no data.
            string silent = Path.GetTempFileName();
            SoundRecordingWithTaggingSession session = CaptureTormeraComponent.Instance().StartSoundRecordingWithTaggingSession(new CaptureSessionInfo { SiteSourceKey = silent });
            Assert.NotNull(session);
            // Waits for at least one no-data interval to be counted before the audio session is
            // stopped.
            Pump(() => session.DataQuality_NoDataReceived_Interval >= 1, 4000);
            CaptureTormeraComponent.Instance().StopAudioSession();

            Assert.NotNull(session.CurrentItem);
            Assert.Equal(ESoundRecordingDataQuality.NoDataReceived, session.DataQuality);
            Assert.False(session.IsDataReceived);
            Assert.True(session.DataQuality_NoDataReceived_Interval >= 1);
            File.Delete(silent);
        }

        [Fact]
        public void RecordingFeedbackMovesOkWarningHealedOnTheBackendsStatus()
        {
            // The item wraps a bare CoreItem, so feedback is driven only by the statuses fed in
            // below.
            CapturedItem item = new CapturedItem(new CoreItem());
            // 64 buffers, frames of 0.04 s and 25 fps capture rates; only the free-buffer and
            // dropped-frame counts vary per call.
            Func<int, int, VideoCaptureStatus> status = (free, dropped) => new VideoCaptureStatus
            {
                allVideoBuffers = 64, freeVideoBuffers = free, videoFrameDurationSec = 0.04,
                droppedVideoFrames_byVideoBufferOverflow = dropped,
                overallCapturedVideoFrameRate_byCapturer = 25, currentCapturedVideoFrameRate_byCapturer = 25
            };

            VideoRecordingFeedback feedback = (VideoRecordingFeedback)item.CoreItem.VideoRecordingFeedback;
            // All 64 buffers free with no drops gives OK and no issue flags.
            item.UpdateVideoCaptureStatus(status(64, 0));
            Assert.Equal(VideoRecordingFeedbackState.OK, item.CoreItem.VideoRecordingFeedback.State);
            Assert.False(feedback.VideoBuffer_HasIssues || feedback.Encoder_HasIssues);
            // Only 10 of 64 buffers free moves the state to WARNING.
            item.UpdateVideoCaptureStatus(status(10, 0));
            Assert.Equal(VideoRecordingFeedbackState.WARNING, item.CoreItem.VideoRecordingFeedback.State);
            // Buffers back to 60 free after the warning, with 300 frames dropped by overflow,
            // gives HEALED rather than OK.
            item.UpdateVideoCaptureStatus(status(60, 300));
            Assert.Equal(VideoRecordingFeedbackState.HEALED, item.CoreItem.VideoRecordingFeedback.State);

            // Buffer and encoder fail together: both sides are flagged.
            VideoCaptureStatus both = status(10, 300);
            // Dropping both capture rates from 25 to 10 adds an encoder problem to the buffer one,
            // so both flags are expected.
            both.overallCapturedVideoFrameRate_byCapturer = both.currentCapturedVideoFrameRate_byCapturer = 10;
            item.UpdateVideoCaptureStatus(both);
            Assert.True(feedback.VideoBuffer_HasIssues && feedback.Encoder_HasIssues);
        }
    }
}
