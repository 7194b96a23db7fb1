using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelsaTra.Utils;
using MOP;

namespace MOPComponent
{
    /// <summary>
    /// Copies files to the second device (export) or from it into the collection (import), one
    /// after another on a worker thread, with the progress in its view model; a copy asked for
    /// while one runs waits for it. Cancelling stops before the next file. The result of each file
    /// is kept for the details.
    /// </summary>
    public class DeviceCopy
    {
        private readonly MoCopyProgressViewModel progress = new MoCopyProgressViewModel();
        private readonly List<KeyValuePair<string, ItemActions>> results = new List<KeyValuePair<string, ItemActions>>();
        private Task running = Task.FromResult(0);
        private volatile bool cancelled;

        /// <summary>
        /// Shown by the organizer tab and the mini player alike.
        /// </summary>
        public MoCopyProgressViewModel Progress
        {
            get { return progress; }
        }

        /// <summary>
        /// copy copies one file and tells whether it succeeded.
        /// </summary>
        public Task start(string[] files, bool export, Func<string, bool> copy)
        {
            lock (results)
                return running = running.ContinueWith(t => run(files, export, copy), TaskScheduler.Default);
        }

        private void run(string[] files, bool export, Func<string, bool> copy)
        {
            MoCopyOpProgressViewModel op = export ? progress.ExportProgress : progress.ImportProgress;
            lock (results)
                results.Clear();
            cancelled = false;
            progress.HeaderText = export ? "Export to the device" : "Import into the collection";
            progress.IsCancelButtonClose = progress.IsDetailsButtonVisible = progress.IsStatusTextVisible = false;
            progress.IsHeaderTextVisible = progress.IsVisibleInMo = progress.IsVisibleInMp = op.IsVisible = true;
            op.Max = files.Length;
            op.Pos = 0;
            int copied = 0;
            foreach (string file in files.TakeWhile(f => !cancelled))
            {
                op.Text = Path.GetFileName(file);
                bool ok = false;
                try
                {
                    ok = copy(file);
                }
                catch (Exception ex)
                {
                    Logger.Instance().WriteLog(LogLevels.ERROR, "DeviceCopy: cannot copy " + file + ": " + ex.Message);
                }
                lock (results)
                    results.Add(new KeyValuePair<string, ItemActions>(file, ok ? (export ? ItemActions.ExportSucceeded : ItemActions.ImportSucceeded)
                                                                              : (export ? ItemActions.ExportFailed : ItemActions.ImportFailed)));
                copied += ok ? 1 : 0;
                op.Pos = op.Pos + 1;
            }
            progress.StatusText = string.Format("{0} of {1} files copied{2}", copied, files.Length, cancelled ? " (cancelled)" : string.Empty);
            progress.IsStatusTextVisible = progress.IsDetailsButtonVisible = progress.IsCancelButtonClose = true;
        }

        /// <summary>
        /// While a copy runs it stops; once it has ended, the (close) button hides the progress.
        /// </summary>
        public void cancel()
        {
            if (!progress.IsCancelButtonClose)
                cancelled = true;
            else
                progress.IsVisibleInMo = progress.IsVisibleInMp = progress.ImportProgress.IsVisible = progress.ExportProgress.IsVisible = false;
        }

        /// <summary>
        /// The status text lists each file of the last copy with its result.
        /// </summary>
        public void showDetails()
        {
            lock (results)
                progress.StatusText = string.Join(Environment.NewLine, results.Select(r => r.Value + ": " + r.Key));
            progress.IsStatusTextVisible = true;
        }
    }
}
