/*
 * Collects machine and process performance readings, plus video capture statistics, into a
 * dictionary of display strings for on-screen debugging. One shared instance owns Windows
 * performance counters created once in the private constructor: total CPU, free memory, busy time
 * for each physical disk, and CPU and working set of the current process. Retrieve builds a fresh
 * dictionary on each call. It adds the "PC" and "Tormera" lines first and then, when a capture
 * status is supplied, one line per capture statistic. GetSystemLoadParameters reads the same CPU
 * and disk counters as numbers, so both callers advance the same counter samples.
 */
namespace Capture 
{
    using CaptureCore;
    using System.Collections.Generic;
    using System.Diagnostics;

    public class DebugInfoRetriever
    {
        #region Private Das

        /// <summary>
        /// Created lazily by Instance on first read, and the constructor's counter setup runs at
        /// that moment.
        /// </summary>
        private static DebugInfoRetriever _instance;
        /// <summary>
        /// Null if counter creation failed; every reader checks for null before sampling.
        /// </summary>
        private PerformanceCounter _cpuCounter;
        private PerformanceCounter _memCounter;
        /// <summary>
        /// One counter per physical disk instance, in the order the category reports them. It may
        /// be empty, or only partly filled if creation stopped on an exception.
        /// </summary>
        private List<PerformanceCounter> diskCounters = new List<PerformanceCounter>();

        /// <summary>
        /// Counters for this process itself, reported under the "Tormera" key.
        /// </summary>
        private PerformanceCounter _tormeraCpuCounter;
        /// <summary>
        /// Like _tormeraCpuCounter, stays null when the process counters could not be created.
        /// </summary>
        private PerformanceCounter _tormeraMemCounter;
        #endregion

        #region Public Das

        /// <summary>
        /// Singleton instance of DebugInfoRetriever, created on first access
        /// </summary>
        public static DebugInfoRetriever Instance
        {
            // The first read runs the constructor, which opens all counters, so it costs more than
            // later reads that return the stored instance.
            get
            {
                if(_instance == null)
                {
                    _instance = new DebugInfoRetriever();
                }

                return _instance;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private DebugInfoRetriever()
        {
            try
            {
                // The system counters share one try block, so if a later step throws, counters
                // created before it are kept and the rest stay null or missing. For example, CPU
                // and memory can work while the disk list stays empty.
                _cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                _memCounter = new PerformanceCounter("Memory", "Available MBytes");

                var cat = new PerformanceCounterCategory("PhysicalDisk");
                var instanceNames = new List<string>();
                if (cat != null)
                    instanceNames.AddRange(cat.GetInstanceNames());
                // Drops the aggregate instance (any name containing "Total") so only individual
                // disks are sampled and reported.
                instanceNames.RemoveAll(s => s.Contains("Total"));
                foreach (string name in instanceNames)
                {
                    diskCounters.Add(new PerformanceCounter("PhysicalDisk", "% Disk Time",name));
                }
            }
            catch (System.InvalidOperationException)
            { 
                // catch InvalidOperationException in case the counters are disabled/broken
            }

            // Process counters have their own try block, so a failure here leaves the system
            // counters intact, and the other way round.
            try
            {
                // The process counter instance is looked up by the plain process name.
                string name = Process.GetCurrentProcess().ProcessName;
                _tormeraCpuCounter = new PerformanceCounter("Process", "% Processor Time", name);
                _tormeraMemCounter = new PerformanceCounter("Process", "Working Set", name);
            }
            catch(System.InvalidOperationException)
            {
                // catch InvalidOperationException in case the counters are disabled/broken
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieve the DebugInfo available
        /// </summary>
        /// <param name="performanceInfo">Performance Info Object</param>
        /// <returns>Dictionary of info available</returns>
        public Dictionary<string, string> Retrieve(ICaptureCoreItem performanceInfo, bool vsyncAnalysis)
        {
            // A new dictionary is made per call, so the keys added below never collide and Add
            // cannot throw for duplicates.
            var debugInfo = new Dictionary<string, string>();

            // Counter lines are added first. A failing counter only omits its own line ("PC" or
            // "Tormera") and does not stop the capture lines.
            AddPerformanceCounters(ref debugInfo);

            // Without a video status only the "PC" and "Tormera" entries are present.
            if (performanceInfo != null && performanceInfo.VideoCaptureStatus != null)
            {
                // The variance percentage and the vsync flag are passed along only so they appear
                // as lines of their own.
                AddVideoCaptureStatus(
                    performanceInfo.VideoCaptureStatus,
                    performanceInfo.VariancePercentage,
                    vsyncAnalysis,
                    ref debugInfo);
            }
            
            return debugInfo;
        }

        /// <summary>
        /// Returns load figures as whole, truncated percentages: total CPU first (if its counter
        /// exists), then one value per disk in diskCounters order. For example, CPU at 37.8% with
        /// two idle disks gives [37, 0, 0]. An exception midway returns what was collected so far.
        /// </summary>
        public List<int> GetSystemLoadParameters()
        {
            List<int> systemLoadParameters = new List<int>();

            try
            {
                if (_cpuCounter != null)
                {
                    // NextValue on these rate counters computes the change since the previous
                    // sample, which may have been taken by AddPerformanceCounters. The very first
                    // sample of a counter typically reads 0.
                    systemLoadParameters.Add((int)_cpuCounter.NextValue());
                }

                foreach(var counter in diskCounters)
                {
                    if (counter != null)
                    {
                        systemLoadParameters.Add((int)counter.NextValue());
                    }
                }
                
            }
            catch (System.InvalidOperationException)
            {
                // catch InvalidOperationException in case the counters are disabled/broken
            }
            return systemLoadParameters;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Add PerformanceCounters to the Debug Info Dictionary
        /// </summary>
        /// <param name="debugInfo">ref Debug dictionary</param>
        private void AddPerformanceCounters(ref Dictionary<string, string> debugInfo)
        {
            // Everything for the "PC" line sits in one try block and the entry is added at the
            // end, so any counter exception drops the whole "PC" line rather than adding a partial
            // one.
            try
            {
                var pcDisplayStr = "Cpu.Usage:";
                var memDisplayStr = "Mem.Free:";
                var diskDisplayStr = "PhysicalDisk.DiskTime: ";

                if (_cpuCounter != null)
                {
                    pcDisplayStr += string.Format("{0}%", (int)_cpuCounter.NextValue());
                }
                if (_memCounter != null)
                {
                    // Available MBytes divided by 1024 gives gigabytes with one decimal, e.g. 3584
                    // MB shows as "3.5GB".
                    memDisplayStr += string.Format("{0:F1}GB", _memCounter.NextValue()/1024f);
                }
                int index = 0;
                // With n disks, the separator follows entries 0 to n-2 only. For two disks last is
                // 1, so ", " follows the first entry and not the second.
                int last = diskCounters.Count - 1;
                foreach (var counter in diskCounters)
                {
                    if (counter != null)
                    {
                        // {1,3} right-aligns the percentage in three characters, so 5 becomes "
                        // 5%" and 85 becomes " 85%", keeping the disk columns lined up.
                        diskDisplayStr += string.Format("[{0}]:{1,3}%", counter.InstanceName, (int)counter.NextValue());
                    }
                    if( index++ < last)
                    {
                        diskDisplayStr += ", ";
                    }
                }
                // Example result: "Cpu.Usage:12%, Mem.Free:3.5GB, PhysicalDisk.DiskTime: [a]:
                // 5%". When a counter is null, its label appears with no value.
                debugInfo.Add("PC", string.Format("{0}, {1}, {2}", pcDisplayStr, memDisplayStr, diskDisplayStr));
            }
            catch (System.InvalidOperationException)
            {
                // catch InvalidOperationException in case the counters are disabled/broken
            }

            // tormera
            try
            {
                // Same pattern for the current process under the "Tormera" key; a failure omits
                // only this line.
                var cpuDisplayStr = "Cpu.Usage:";
                var memDisplayStr = "Mem.WorkingSet:";

                if (_tormeraCpuCounter != null)
                {
                    // The Process "% Processor Time" counter is summed over all processors, so on
                    // a multi-core machine it can read above 100%.
                    cpuDisplayStr += string.Format("{0}%", (int)_tormeraCpuCounter.NextValue());
                }
                if (_tormeraMemCounter != null)
                {
                    // Working Set is in bytes, and two divisions by 1024 give megabytes, e.g.
                    // 157286400 bytes shows as "150.0MB".
                    memDisplayStr += string.Format("{0:F1}MB", _tormeraMemCounter.NextValue() / 1024 / 1024);
                }
                debugInfo.Add("Tormera", string.Format("{0}, {1}", cpuDisplayStr, memDisplayStr));
            }
            catch (System.InvalidOperationException)
            {
                // catch InvalidOperationException in case the counters are disabled/broken
            }
        }

        /// <summary>
        /// Add VideoCaptureStatus values to the Debug Info Dictionary
        /// </summary>
        /// <param name="videoCaptureStatus">Video Capture Status Object</param>
        /// <param name="fpsVariancePercentage">FPS Variance %</param>
        /// <param name="debugInfo">ref Debug dictionary</param>
        private void AddVideoCaptureStatus(ManagedInterfaces.VideoCaptureStatus videoCaptureStatus, int fpsVariancePercentage, bool vsyncAnalysis, ref Dictionary<string, string> debugInfo)
        {
            // Each key below is added exactly once per call. Values use fixed decimals, so a frame
            // duration of 0.0417 seconds shows as "0.04s".
            debugInfo.Add("FpsVariance", string.Format("{0}%", fpsVariancePercentage));

            debugInfo.Add("VideoCapture.videoFrameDuration", string.Format("{0:F2}s", videoCaptureStatus.videoFrameDurationSec));

            // Capturer figures are shown as frame counts, followed by the overall and current
            // frame rates with two decimals.
            debugInfo.Add("VideoCapture.VideoCapturer", 
                string.Format("captured:{0}, missed:{1}, inserted:{2}, dropped:{3}, reconstructed:{4} ==> overallFps:{5:F2}, currentFps:{6:F2}",
                    videoCaptureStatus.capturedVideoFrames_byCapturer, 
                    videoCaptureStatus.missedVideoFrames_byCapturer, 
                    videoCaptureStatus.insertedVideoFrames_byCapturer,
                    videoCaptureStatus.droppedVideoFrames_byCapturer, 
                    videoCaptureStatus.reconstructedVideoFrames_byCapturer,
                    videoCaptureStatus.overallCapturedVideoFrameRate_byCapturer, 
                    videoCaptureStatus.currentCapturedVideoFrameRate_byCapturer));

            debugInfo.Add("VideoCapture.VideoBuffering",
                string.Format("freeBuffers:{0}/{1}, overflowCount:{2}, videoDroppedByOverflow:{3} frames, audioDroppedByOverflow:{4:F2}s",
                    videoCaptureStatus.freeVideoBuffers, 
                    videoCaptureStatus.allVideoBuffers, 
                    videoCaptureStatus.videoBufferOverflowCount,
                    videoCaptureStatus.droppedVideoFrames_byVideoBufferOverflow,
                    videoCaptureStatus.droppedAudioDurationSec_byAudioBufferOverflow));
            
            debugInfo.Add("VideoCapture.AudioBuffering",
                string.Format("freeBuffers:{0}/{1}, overflowCount:{2}, audioDroppedByOverflow:{3:F2}s",
                    videoCaptureStatus.freeAudioBuffers, 
                    videoCaptureStatus.allAudioBuffers, 
                    videoCaptureStatus.audioBufferOverflowCount,
                    videoCaptureStatus.droppedAudioDurationSec_byAudioBufferOverflow));
            

            debugInfo.Add("VideoCapture.Quality",
                string.Format("current:{0:F2}, total:{1:F2}",
                    videoCaptureStatus.currentQuality,
                    videoCaptureStatus.totalQuality));


            debugInfo.Add("VideoCapture.Encoder",
                string.Format("dropped:{0}, inserted:{1}, overallDroppedAndInsertedVideoFrameDuration:{2:F2}s, currentDroppedAndInsertedVideoFrameRate:{3:F2}",
                    videoCaptureStatus.droppedVideoFrames_byEncoder,
                    videoCaptureStatus.insertedVideoFrames_byEncoder,
                    videoCaptureStatus.overallDroppedAndInsertedVideoFrameSec_byEncoder,
                    videoCaptureStatus.currentDroppedAndInsertedVideoFrameRate_byEncoder));

            // VSyncStatus
            debugInfo.Add("\nVSyncAnalysys", vsyncAnalysis ? "On" : "Off");

            // The "\nVSyncAnalysys" entry above is always added and shows On or Off. The detailed
            // vsync lines follow only when the status object and its audio or video part exist.
            // Their keys also begin with a newline character, which is part of the key itself.
            if (videoCaptureStatus.vsyncStatus != null)
            {
                if (videoCaptureStatus.vsyncStatus.audio != null)
                {
                    debugInfo.Add("\nVideoCapture.VSyncStatus.Audio",
                       string.Format("movieTime:{0:F2}, frame#:{1}, originalFrame#:{2}, audioDelay={3:F2}, audioVideoSyncOffset={4:F2}",
                           videoCaptureStatus.vsyncStatus.audio.movieTime,
                           videoCaptureStatus.vsyncStatus.audio.frameNumber,
                           videoCaptureStatus.vsyncStatus.audio.originalFrameNumber,
                           videoCaptureStatus.vsyncStatus.audio.audioDelay,
                           videoCaptureStatus.vsyncStatus.audio.audioVideoSyncOffset));
                }

                if (videoCaptureStatus.vsyncStatus.video != null)
                {
                    debugInfo.Add("\nVideoCapture.VSyncStatus.Video",
                        string.Format("movieTime:{0:F2}, frame#:{1}, originalFrame#:{2}, frameOffset:{3}, currentFramesLost:{4}, totalFramesLost:{5}",
                            videoCaptureStatus.vsyncStatus.video.movieTime,
                            videoCaptureStatus.vsyncStatus.video.frameNumber,
                            videoCaptureStatus.vsyncStatus.video.originalFrameNumber,
                            videoCaptureStatus.vsyncStatus.video.videoDelay,
                            videoCaptureStatus.vsyncStatus.video.currentFramesLost,
                            videoCaptureStatus.vsyncStatus.video.totalFramesLost));
                }
            }
        }

        #endregion
    }
}
