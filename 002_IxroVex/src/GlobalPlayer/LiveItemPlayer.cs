using System;
using MediaEngine;
using SolneTor;

namespace GlobalPlayer
{
    /// <summary>
    /// Plays live and video items: a tab that plays its own items gets them, anything else is read
    /// from its source by the media engine. The engine's progress and end flow into the player
    /// data model and to TrackEnded; its PCM buffers go to BufferReady.
    /// </summary>
    public class LiveItemPlayer : ItemPlayerBase, IVolumeControlListener
    {
        private MediaDecoder decoder;
        private int volume = 100;
        private bool isMuted;
        private double[] equalizerGains;

        /// <summary>
        /// Told when the track ends by itself or fails; possibly called off the UI thread.
        /// </summary>
        public Action<ItemPlayerBase, TrackEndState> TrackEnded;

        /// <summary>
        /// Receives each PCM buffer as it plays (AirPlay).
        /// </summary>
        public Action<byte[]> BufferReady;

        protected override bool startActualPlayer(ICustomLivePlayer customLivePlayer, PlayableItem item)
        {
            stopActualPlayer();

            if (customLivePlayer != null)
            {
                return customLivePlayer.PlayItem(item);
            }
            if (String.IsNullOrEmpty(item.SourceURL))
            {
                return false;
            }

            MediaDecoder newDecoder = new MediaDecoder(item.SourceURL) { Volume = volume, IsMuted = isMuted, EqualizerGains = equalizerGains };
            newDecoder.BufferReady += onBufferReady;
            newDecoder.Ended += error => onEnded(newDecoder, error);
            // Set before the start, so a track that ends at once is still reported.
            decoder = newDecoder;
            try
            {
                newDecoder.Start();
            }
            catch (Exception)
            {
                decoder = null;
                return false;
            }
            playerDataModel.setCurrentItemIsSeekable(isSeekable());
            playerDataModel.setTotalTime((int)decoder.DurationSeconds);
            return true;
        }

        /// <summary>
        /// Radio streams cannot be moved in; files can.
        /// </summary>
        protected virtual bool isSeekable()
        {
            return decoder.CanSeek;
        }

        protected override void stopActualPlayer()
        {
            if (decoder != null)
            {
                decoder.Stop();
                decoder = null;
            }
        }

        public override void pauseOrResumePlaying()
        {
            if (decoder == null)
            {
                return;
            }
            bool pause = !decoder.IsPaused;
            decoder.Pause(pause);
            playerDataModel.setPlayingState(pause ? PlayingStateType.Paused : PlayingStateType.Playing);
        }

        /// <summary>
        /// Buffering turns to Playing once the first buffer played; time, seek and buffer positions
        /// follow the engine (in percent).
        /// </summary>
        public override void updateTimeAndPosition()
        {
            MediaDecoder current = decoder;
            if (current == null || !CanAutoUpdateTimeAndPosition)
            {
                return;
            }
            double position = current.PositionSeconds;
            if (playerDataModel.PlayingState == PlayingStateType.Buffering && position > 0)
            {
                playerDataModel.setPlayingState(PlayingStateType.Playing);
            }
            playerDataModel.setCurrentTime((int)position);
            if (current.DurationSeconds > 0)
            {
                playerDataModel.SeekPosition = 100 * position / current.DurationSeconds;
            }
            playerDataModel.BufferedPosition = current.BufferedPercent;
        }

        public override void seekTo(double percent)
        {
            if (decoder != null && isSeekable())
            {
                decoder.Seek(percent);
                updateTimeAndPosition();
            }
        }

        public void setMuted(bool muted)
        {
            isMuted = muted;
            if (decoder != null)
            {
                decoder.IsMuted = muted;
            }
        }

        public void setVolume(int volumePercent)
        {
            volume = volumePercent;
            if (decoder != null)
            {
                decoder.Volume = volumePercent;
            }
        }

        /// <summary>
        /// Whether the current item is read by the media engine (not played by its tab).
        /// </summary>
        public bool IsPlayingThroughEngine
        {
            get { return decoder != null; }
        }

        /// <summary>
        /// Band gains in dB for the engine's equalizer; null turns it off.
        /// </summary>
        public void setEqualizer(double[] gains)
        {
            equalizerGains = gains;
            if (decoder != null)
            {
                decoder.EqualizerGains = gains;
            }
        }

        private void onBufferReady(byte[] pcm)
        {
            if (BufferReady != null)
            {
                BufferReady(pcm);
            }
        }

        /// <summary>
        /// Only the engine still playing reports; one that was stopped or replaced is dropped.
        /// </summary>
        private void onEnded(MediaDecoder endedDecoder, bool error)
        {
            if (endedDecoder != decoder)
            {
                return;
            }
            decoder = null;
            if (TrackEnded != null)
            {
                TrackEnded(this, error ? TrackEndState.Error : TrackEndState.FinishedOk);
            }
        }
    }
}
