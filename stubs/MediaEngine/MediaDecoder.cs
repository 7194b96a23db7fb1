// Stands in for the native media engine (decoder and renderer) the players drive, which is a
// host no package registry serves. This plain stand-in reads the source (a file or an http URL)
// as 16-bit stereo PCM at 44.1 kHz, reads ahead up to two seconds, hands 100 ms buffers on at
// playing speed (through a 10-band equalizer when one is set, scaled by volume, silent when
// muted) and reports the end, or an error.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;

namespace MediaEngine
{
    public class MediaDecoder
    {
        public const int BytesPerSecond = 44100 * 2 * 2;
        private const int ChunkBytes = BytesPerSecond / 10;
        private const int ReadAheadChunks = 20;

        private readonly string source;
        private readonly object sync = new object();
        private readonly Queue<byte[]> readAhead = new Queue<byte[]>();
        private readonly Stopwatch clock = new Stopwatch();
        private Stream stream;
        private Thread thread;
        private long readBytes, playedBytes, clockStartBytes;
        /// <summary>Source length in bytes, -1 for an endless stream.</summary>
        private long length = -1;
        private bool stopped, sourceEnded;

        public MediaDecoder(string source)
        {
            this.source = source;
            Volume = 100;
        }

        /// <summary>A PCM buffer is due to play.</summary>
        public event Action<byte[]> BufferReady;

        /// <summary>Playback ended: false at the end of the source, true on a read error.</summary>
        public event Action<bool> Ended;

        public bool CanSeek { get { return stream != null && stream.CanSeek; } }

        public bool IsPaused { get; private set; }

        public int Volume { get; set; }

        /// <summary>Equalizer gains in dB, one per band from 31 Hz to 16 kHz; null for none.</summary>
        public double[] EqualizerGains
        {
            set
            {
                double[][] filters = null;
                if (value != null)
                {
                    filters = new double[value.Length][];
                    for (int band = 0; band < value.Length; band++)
                    {
                        // Peaking filter (audio EQ cookbook) at 31.25 Hz * 2^band, Q 1.4.
                        double a = Math.Pow(10, value[band] / 40), w = 2 * Math.PI * 31.25 * Math.Pow(2, band) / 44100;
                        double alpha = Math.Sin(w) / 2.8, a0 = 1 + alpha / a;
                        filters[band] = new[] { (1 + alpha * a) / a0, -2 * Math.Cos(w) / a0, (1 - alpha * a) / a0, -2 * Math.Cos(w) / a0, (1 - alpha / a) / a0, 0, 0, 0, 0, 0, 0, 0, 0 };
                    }
                }
                equalizer = filters;
            }
        }

        private double[][] equalizer;

        public bool IsMuted { get; set; }

        public double PositionSeconds { get { lock (sync) { return (double)playedBytes / BytesPerSecond; } } }

        public double DurationSeconds { get { return length < 0 ? 0 : (double)length / BytesPerSecond; } }

        /// <summary>Percent of the source read so far; above 100 when the length is unknown.</summary>
        public double BufferedPercent { get { lock (sync) { return length <= 0 ? 101 : 100.0 * readBytes / length; } } }

        /// <summary>Opens the source (throws when it cannot be read) and starts playing it.</summary>
        public void Start()
        {
            if (File.Exists(source) || source.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                stream = File.OpenRead(File.Exists(source) ? source : new Uri(source).LocalPath);
                length = stream.Length;
            }
            else
            {
                WebResponse response = WebRequest.Create(source).GetResponse();
                stream = response.GetResponseStream();
                length = response.ContentLength;
            }
            clock.Start();
            thread = new Thread(run) { IsBackground = true, Name = "MediaDecoder" };
            thread.Start();
        }

        public void Pause(bool pause)
        {
            lock (sync)
            {
                IsPaused = pause;
                if (pause)
                    clock.Stop();
                else
                    clock.Start();
            }
        }

        /// <summary>Moves a seekable source to the given percent of its length.</summary>
        public void Seek(double percent)
        {
            lock (sync)
            {
                if (!CanSeek || length <= 0)
                    return;
                long position = (long)(length * Math.Max(0, Math.Min(100, percent)) / 100) / 4 * 4;
                stream.Position = position;
                readAhead.Clear();
                readBytes = playedBytes = clockStartBytes = position;
                sourceEnded = false;
                clock.Reset();
                if (!IsPaused)
                    clock.Start();
            }
        }

        /// <summary>Stops without reporting an end.</summary>
        public void Stop()
        {
            lock (sync)
            {
                stopped = true;
            }
        }

        private void run()
        {
            bool error = false;
            try
            {
                while (true)
                {
                    byte[] due = null;
                    lock (sync)
                    {
                        if (stopped)
                            break;
                        while (!sourceEnded && readAhead.Count < ReadAheadChunks)
                        {
                            byte[] chunk = readChunk();
                            if (chunk == null)
                                sourceEnded = true;
                            else
                                readAhead.Enqueue(chunk);
                        }
                        if (readAhead.Count == 0)
                            break;
                        // A buffer is handed on once the clock has reached its start.
                        if (!IsPaused && clock.Elapsed.TotalSeconds * BytesPerSecond >= playedBytes - clockStartBytes)
                        {
                            due = readAhead.Dequeue();
                            playedBytes += due.Length;
                        }
                    }
                    if (due != null)
                        handOn(due);
                    else
                        Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
                error = true;
            }
            stream.Dispose();

            bool report;
            lock (sync)
            {
                report = !stopped;
            }
            if (report && Ended != null)
                Ended(error);
        }

        private byte[] readChunk()
        {
            byte[] chunk = new byte[ChunkBytes];
            int count = 0, n;
            while (count < ChunkBytes && (n = stream.Read(chunk, count, ChunkBytes - count)) > 0)
                count += n;
            if (count == 0)
                return null;
            readBytes += count;
            if (count < ChunkBytes)
                Array.Resize(ref chunk, count);
            return chunk;
        }

        private void handOn(byte[] pcm)
        {
            int volume = IsMuted ? 0 : Volume;
            double[][] filters = equalizer;
            if (volume < 100 || filters != null)
            {
                for (int i = 0; i + 1 < pcm.Length; i += 2)
                {
                    double x = (short)(pcm[i] | pcm[i + 1] << 8);
                    if (filters != null)
                    {
                        // Per band: b0 b1 b2 a1 a2, then x1 x2 y1 y2 of the left and the right channel.
                        int state = 5 + (i / 2 % 2) * 4;
                        foreach (double[] f in filters)
                        {
                            double y = f[0] * x + f[1] * f[state] + f[2] * f[state + 1] - f[3] * f[state + 2] - f[4] * f[state + 3];
                            f[state + 1] = f[state]; f[state] = x; f[state + 3] = f[state + 2]; f[state + 2] = y;
                            x = y;
                        }
                    }
                    short sample = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, x * volume / 100));
                    pcm[i] = (byte)sample;
                    pcm[i + 1] = (byte)(sample >> 8);
                }
            }
            if (BufferReady != null)
                BufferReady(pcm);
        }
    }
}
