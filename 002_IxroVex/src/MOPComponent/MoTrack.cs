using System;

namespace MOPComponent
{
    /// <summary>
    /// One file of the music collection with the tags read from it.
    /// </summary>
    public class MoTrack
    {
        public string FilePath { get; set; }
        public string Artist { get; set; }
        public string Title { get; set; }
        public string Album { get; set; }
        public string Genre { get; set; }
        public int Bitrate { get; set; }
        public double DurationSeconds { get; set; }
        /// <summary>
        /// When the file was recorded (written); decides which duplicate is the oldest or newest.
        /// </summary>
        public DateTime RecordingDate { get; set; }
        public bool HasVideo { get; set; }
    }
}
