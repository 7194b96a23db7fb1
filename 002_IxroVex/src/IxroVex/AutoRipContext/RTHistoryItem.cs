using System;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// One row of a station's song history: a track the server heard on the station, or one
    /// recorded here (Track).
    /// </summary>
    public class RTHistoryItem : RTListItem
    {
        private HistoryTrack _track;
        private bool _isPlayable;

        public RTHistoryItem()
        {
            LocalTime = DateTime.Now;
        }

        public RTHistoryItem(jData.broadcast.radio.TrackHistoryListItem item)
            : base(item)
        {
            LocalTime = DateTime.Now;
            if (item.track != null)
            {
                Artist = item.track.artist;
                Title = item.track.title;
                Length = TimeSpan.FromSeconds(item.track.duration);
                TrackOccurenceUID = item.track.trackUID;
            }
        }

        /// <summary>The local recording of this row, if any.</summary>
        public HistoryTrack Track
        {
            get { return _track; }
            set { _track = value; UpdateState(); }
        }

        public DateTime LocalTime { get; set; }
        public TimeSpan Length { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
        public string TrackOccurenceUID { get; set; }

        public bool IsContinuousRecording
        {
            get { return _track != null && _track.IsContinousRecording; }
        }

        /// <summary>True when a local recording can be played from this row.</summary>
        public bool IsPlayable
        {
            get { return _isPlayable; }
        }

        public void SetItemPlayable(bool playable)
        {
            SetAndNotify(ref _isPlayable, playable, "IsPlayable");
        }

        /// <summary>
        /// The local track changed (post-processing state, file): refresh what is shown of it.
        /// </summary>
        public void UpdateState()
        {
            Notify("Track");
            Notify("IsContinuousRecording");
        }
    }
}
