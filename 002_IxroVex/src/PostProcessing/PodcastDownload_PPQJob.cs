/*
 * Asks the server for the episode's download info, gives the url to the item, names the file after
 * podcast and episode, and downloads it asynchronously with a WebClient. jobState is written by
 * startJob, stopJob and the WebClient completion handler, and read by the queue's polling thread.
 * After polling, the queue calls writeJobResultTo and then releaseJob.
 */
using System;
using System.IO;
using System.Net;
using IxroVex;
using IxroVex.TormeraServerAPI;
using SolneTor;

namespace PostProcessing
{
    /// <summary>
    /// Downloads a podcast episode into a folder. The episode's url comes from the server and is
    /// handed to the item; the file is named after podcast and episode.
    /// </summary>
    public class PodcastDownload_PPQJob : PPQJob
    {
        private readonly IPodcastItem4PPQ item;
        private readonly string folder;
        private WebClient client;
        private string filePath;
        private int progress;
        private volatile JobStateType jobState = JobStateType.waitingToDo;

        public PodcastDownload_PPQJob(IPodcastItem4PPQ item, string folder)
        {
            this.item = item;
            this.folder = folder;
        }

        public override JobStateType getState()
        {
            return jobState;
        }

        /// <summary>
        /// Returns false (DoneWithErrors) when the server gives no url for the episode.
        /// </summary>
        public override bool startJob()
        {
            jobState = JobStateType.Running;
            PodcastEpisode_DownloadInfo info = BroadcastEpisodeAPI.getPodcastEpisodeDownloadInfo(item.getEpisodeUID());
            if (info == null || string.IsNullOrEmpty(info.url))
            {
                jobState = JobStateType.DoneWithErrors;
                return false;
            }
            item.setDownloadUrl(info.url);

            // The extension comes from the url's path, without its query: ".../ep12.mp3?id=4"
            // gives ".mp3". With none, video kept as video gets ".mp4" and anything else ".mp3".
            string extension = Path.GetExtension(new Uri(info.url).AbsolutePath);
            if (string.IsNullOrEmpty(extension))
                extension = info.isVideo && !item.recordAsAudio() ? ".mp4" : ".mp3";
            // Each character that is invalid in a file name splits the text, and the pieces are
            // joined with "_": on Windows, "Talk: Show" + " - " + "Ep1" becomes "Talk_ Show -
            // Ep1".
            string name = string.Join("_", (info.podcastName + " - " + info.episodeName).Split(Path.GetInvalidFileNameChars()));
            Directory.CreateDirectory(folder);
            filePath = Path.Combine(folder, name + extension);

            client = new WebClient();
            // Stores the percentage that getJobProgress reports to the queue row.
            client.DownloadProgressChanged += (s, e) => progress = e.ProgressPercentage;
            client.DownloadFileCompleted += (s, e) =>
            {
                // A cancelled download ends Interupted and a failed one DoneWithErrors.
                if (e.Cancelled)
                    jobState = JobStateType.Interupted;
                else
                    jobState = e.Error == null ? JobStateType.Done : JobStateType.DoneWithErrors;
            };
            client.DownloadFileAsync(new Uri(info.url), filePath);
            return true;
        }

        public override bool stopJob()
        {
            if (client != null)
                client.CancelAsync();
            // Set at once, so the queue's poll loop ends without waiting for the cancel to
            // complete.
            jobState = JobStateType.Interupted;
            return true;
        }

        public override void releaseJob()
        {
            if (client != null)
                client.Dispose();
            // Removes a partial or failed download. A Done file stays, because the queue has
            // already put its path into the item data.
            if (jobState != JobStateType.Done && filePath != null && File.Exists(filePath))
                File.Delete(filePath);
        }

        public override void getJobProgress(PPQJobProgressInfo info)
        {
            info.statusText = item.getDescription();
            info.progress = progress;
        }

        public override void writeJobResultTo(TormeraItemData itemData)
        {
            itemData.currentFilePath = filePath;
        }
    }
}
