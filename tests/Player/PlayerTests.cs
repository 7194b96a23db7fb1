/*
 * Exercises LiveItemPlayer on a raw PCM file written to the temp folder. TestPlayer exposes the
 * protected start call, and the test hooks TrackEnded and BufferReady before starting. It then
 * checks seek and buffer positions, the end state and the total bytes handed on, which must equal
 * the file length. A second test expects the start to report failure when the source file does not
 * exist.
 */
using System.IO;
using System.Threading;
using GlobalPlayer;
using SolneTor;
using Xunit;

namespace VelraTix.Tests.Player
{
    /// <summary>
    /// Drives the live player and its media engine directly, leaving the playing state alone:
    /// PlayList, ItemPlayerBase.startPlaying and PlayerDataModel.setPlayingState reach
    /// GlobalPlayerControlsDataModel, whose UIElement field Mono cannot load (no PresentationCore).
    /// </summary>
    public class PlayerTests
    {
        private class TestPlayer : LiveItemPlayer
        {
            public bool Start(PlayableItem item)
            {
                // Only the boolean result and the callbacks are used by the tests; the first
                // argument is passed as null.
                return startActualPlayer(null, item);
            }
        }

        private static PlayableItem writeTrack(double seconds)
        {
            string path = Path.Combine(Path.GetTempPath(), "player-test-" + System.Guid.NewGuid() + ".pcm");
            // The duration times the decoder's byte rate is cut to an int and then rounded down to
            // a multiple of 4; at 1003 bytes/s, 1.2 s gives 1203.6, then 1203, then 1200.
            File.WriteAllBytes(path, new byte[(int)(seconds * MediaEngine.MediaDecoder.BytesPerSecond) / 4 * 4]);
            return new PlayableItem { SourceURL = path };
        }

        [Fact]
        public void FilePlaysToItsEndAndHandsOnThePcm()
        {
            TestPlayer player = new TestPlayer();
            TrackEndState? ended = null;
            long pcmBytes = 0;
            ManualResetEvent done = new ManualResetEvent(false);
            player.TrackEnded = (p, state) => { ended = state; done.Set(); };
            // The add is atomic because buffers may be handed on from another thread; the total is
            // compared with the file length at the end.
            player.BufferReady = pcm => Interlocked.Add(ref pcmBytes, pcm.Length);

            PlayableItem item = writeTrack(1.2);
            Assert.True(player.Start(item));
            // After 300 ms of a 1.2 s track the test expects a seek position between 1 and 60 and
            // the whole file already counted as buffered (100).
            Thread.Sleep(300);
            player.updateTimeAndPosition();
            Assert.InRange(player.getPlayerDataModel().SeekPosition, 1, 60);
            Assert.Equal(100, player.getPlayerDataModel().BufferedPosition);

            // Waits up to 5 s for TrackEnded before ended and pcmBytes are read.
            Assert.True(done.WaitOne(5000));
            Assert.Equal(TrackEndState.FinishedOk, ended);
            Assert.Equal(new FileInfo(item.SourceURL).Length, pcmBytes);
            File.Delete(item.SourceURL);
        }

        [Fact]
        public void MissingSourceDoesNotStart()
        {
            TestPlayer player = new TestPlayer();
            Assert.False(player.Start(new PlayableItem { SourceURL = Path.Combine(Path.GetTempPath(), "no-such-track.pcm") }));
        }
    }
}
