// Stands in for one stream the MetaWebEx capture host hooked (in a browser or on the screen): here the
// bytes read from a URL or a file. Frames are counted from the bytes read, FrameBytes to a frame.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace MetaWebEx
{
    public class CapturedStream
    {
        /// <summary> One frame per FrameBytes read (an MPEG-TS packet), FrameDurationSec long (25 fps). </summary>
        internal const int FrameBytes = 188;
        public const double FrameDurationSec = 0.04;
        public const int AllBuffers = 64;

        internal readonly BlockingCollection<byte[]> Buffers = new BlockingCollection<byte[]>(AllBuffers);
        internal volatile bool StopRequested;
        private long bytesRead;
        private int droppedFrames;
        private int bufferOverflowCount;

        internal CapturedStream(int id, string source, string filePath, bool isVideo)
        {
            Id = id;
            Source = source;
            FilePath = filePath;
            IsVideo = isVideo;
            StartTime = DateTime.Now;
        }

        public int Id { get; private set; }
        public string Source { get; private set; }
        public string FilePath { get; private set; }
        public bool IsVideo { get; private set; }
        public DateTime StartTime { get; private set; }

        public long BytesRead => Interlocked.Read(ref bytesRead);
        public int CapturedFrames => (int)(BytesRead / FrameBytes);
        /// <summary> Frames read while every buffer was full; they are not written. </summary>
        public int DroppedFrames => droppedFrames;
        public int BufferOverflowCount => bufferOverflowCount;
        public int FreeBuffers => AllBuffers - Buffers.Count;
        /// <summary> Seconds of frames written to the file. </summary>
        public double RecordedSec => (CapturedFrames - DroppedFrames) * FrameDurationSec;

        /// <summary> True once reading ended (source exhausted, stopped or failed) and the file is closed. </summary>
        public bool IsFinished { get; internal set; }
        public string Error { get; internal set; }

        internal void AddBytes(int count)
        {
            Interlocked.Add(ref bytesRead, count);
        }

        internal void DropFrame(bool overflowStarted)
        {
            Interlocked.Increment(ref droppedFrames);
            if (overflowStarted)
                Interlocked.Increment(ref bufferOverflowCount);
        }
    }
}
