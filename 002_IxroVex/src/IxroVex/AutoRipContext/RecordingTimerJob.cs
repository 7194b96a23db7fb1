/*
 * Holds one planned recording: its stream item, time span and comment stay fixed from
 * construction, while its status and stop code can be changed afterwards.
 */
using System;

namespace IxroVex.AutoRipContext
{
    /// <summary>
    /// A recording of a stream planned for a time span; RecordingTimerScheduler starts and stops it.
    /// </summary>
    public class RecordingTimerJob
    {
        public RecordingTimerJob(RTStreamItem streamItem, DateTime start, DateTime end, string comment)
        {
            StreamItem = streamItem;
            Start = start;
            End = end;
            Comment = comment;
        }

        public RTStreamItem StreamItem { get; private set; }

        public string StreamUID
        {
            // With no stream item this returns null instead of throwing.
            get { return StreamItem != null ? StreamItem.StreamUID : null; }
        }

        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public string Comment { get; private set; }
        /// <summary>
        /// The status and the stop code below are the only members with public setters.
        /// </summary>
        public eRecordingTimerStatus RecordingStatus { get; set; }
        public eRecordingTimerStopCode StopCode { get; set; }
    }
}
