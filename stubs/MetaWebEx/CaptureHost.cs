// Stands in for the MetaWebEx capture host, which hooks browsers and the screen and records what plays.
// This stand-in "hooks" a source given as a URL (e.g. a stream the loopback server stand-in serves) or
// a file path: a reader thread reads it frame by frame into a bounded set of buffers and a writer
// thread writes them to the capture file; a frame that finds every buffer full is dropped.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace MetaWebEx
{
    public class CaptureHost
    {
        private int lastId;

        public event Action<CapturedStream> StreamCreated;
        /// <summary> Raised when the first bytes of a stream arrive. </summary>
        public event Action<CapturedStream> StreamStarted;
        /// <summary> Raised once reading ended and the file is complete. </summary>
        public event Action<CapturedStream> StreamEnded;

        public CapturedStream StartCapture(string source, string folder, bool isVideo)
        {
            int id = Interlocked.Increment(ref lastId);
            Directory.CreateDirectory(folder);
            string filePath = Path.Combine(folder, string.Format("capture_{0}_{1:yyyyMMdd_HHmmss}{2}", id, DateTime.Now, isVideo ? ".ts" : ".pcm"));
            CapturedStream stream = new CapturedStream(id, source, filePath, isVideo);
            StreamCreated?.Invoke(stream);
            Thread writer = new Thread(() => Write(stream)) { IsBackground = true };
            writer.Start();
            new Thread(() => Read(stream, writer)) { IsBackground = true }.Start();
            return stream;
        }

        public void StopCapture(CapturedStream stream)
        {
            stream.StopRequested = true;
        }

        private static Stream Open(string source)
        {
            if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return WebRequest.Create(source).GetResponse().GetResponseStream();
            return File.OpenRead(source);
        }

        private void Read(CapturedStream stream, Thread writer)
        {
            try
            {
                using (Stream input = Open(stream.Source))
                {
                    byte[] frame = new byte[CapturedStream.FrameBytes];
                    int filled = 0;
                    bool overflow = false;
                    while (!stream.StopRequested)
                    {
                        int n = input.Read(frame, filled, frame.Length - filled);
                        if (n <= 0)
                            break;
                        if (stream.BytesRead == 0)
                            StreamStarted?.Invoke(stream);
                        stream.AddBytes(n);
                        filled += n;
                        if (filled < frame.Length)
                            continue;
                        if (stream.Buffers.TryAdd(frame))
                            overflow = false;
                        else
                        {
                            stream.DropFrame(!overflow);
                            overflow = true;
                        }
                        frame = new byte[CapturedStream.FrameBytes];
                        filled = 0;
                    }
                    if (filled > 0)
                    {
                        Array.Resize(ref frame, filled);
                        stream.Buffers.Add(frame);
                    }
                }
            }
            catch (Exception e)
            {
                stream.Error = e.Message;
            }
            stream.Buffers.CompleteAdding();
            writer.Join();
            stream.IsFinished = true;
            StreamEnded?.Invoke(stream);
        }

        private static void Write(CapturedStream stream)
        {
            try
            {
                using (FileStream output = File.Create(stream.FilePath))
                {
                    foreach (byte[] frame in stream.Buffers.GetConsumingEnumerable())
                        output.Write(frame, 0, frame.Length);
                }
            }
            catch (IOException e)
            {
                stream.Error = e.Message;
            }
        }
    }
}
