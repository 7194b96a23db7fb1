// Stands in for the outside engine that muxes separately captured audio and video streams into
// one file: this one writes the parts one after another into the target file.
using System;
using System.IO;
using System.Threading;
using BelsaTra.Utils;
using CaptureCore;

namespace PostProcessing
{
    /// <summary>
    /// Joins the given part files into the target file on a worker thread; progress is the share
    /// of bytes written.
    /// </summary>
    public class ConcatenatingStreamJoiner : IAdaptiveStreamingJoiner
    {
        private readonly string[] parts;
        private readonly string targetFile;
        private volatile int progress;
        private volatile bool ready;
        private volatile bool stopped;
        private JoinResult result;

        public ConcatenatingStreamJoiner(string[] parts, string targetFile)
        {
            this.parts = parts;
            this.targetFile = targetFile;
        }

        public bool startJoin(CaptureCoreTormeraItemBase item)
        {
            new Thread(join) { IsBackground = true, Name = "StreamJoiner" }.Start();
            return true;
        }

        private void join()
        {
            bool ok = false;
            try
            {
                long total = 0, written = 0;
                foreach (string part in parts)
                    total += new FileInfo(part).Length;
                byte[] buffer = new byte[81920];
                using (FileStream target = File.Create(targetFile))
                {
                    foreach (string part in parts)
                    {
                        using (FileStream source = File.OpenRead(part))
                        {
                            int read;
                            while (!stopped && (read = source.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                target.Write(buffer, 0, read);
                                written += read;
                                progress = total == 0 ? 100 : (int)(written * 100 / total);
                            }
                        }
                    }
                }
                ok = !stopped;
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "StreamJoiner: cannot join into " + targetFile + ": " + ex.Message);
            }
            result = new JoinResult() { FilePath = targetFile, IsSuccessful = ok };
            ready = true;
        }

        public void stopCurrentJoin()
        {
            stopped = true;
        }

        public bool isCurrentJoinReady()
        {
            return ready;
        }

        public int getJoinProgress()
        {
            return progress;
        }

        public JoinResult getCurrentJoinResult()
        {
            return result;
        }
    }
}
