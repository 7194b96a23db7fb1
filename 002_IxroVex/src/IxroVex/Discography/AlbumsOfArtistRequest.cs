using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;

namespace IxroVex.Discography
{
    /// <summary>
    /// Request to MusicBrainz web service for the releases of a group.
    /// </summary>
    public sealed class AlbumsOfArtistRequest
    {
        /// <summary>
        /// Base URL plus query prefix; the artist id is appended to it unencoded for each request.
        /// </summary>
        private string requestUrl;
        /// <summary>
        /// Non-null only while an asynchronous request runs; WorkCompleted sets it back to null.
        /// </summary>
        private BackgroundWorker worker;

        /// <summary>
        /// Constructs a request based on a base url (with a trailing slash).
        /// </summary>
        /// <param name="baseUrl"></param>
        /// <param name="workCompleted"></param>
        public AlbumsOfArtistRequest(string baseUrl, RunWorkerCompletedEventHandler workCompleted)
        {
            requestUrl = baseUrl + "release_groups_gid_v2/?gid=";
            this.workCompleted = workCompleted;
            // The handler is assigned before the check, so the exception fires only after the
            // field is already set.
            if (this.workCompleted == null)
            {
                throw new ArgumentNullException("workCompleted");
            }
        }

        /// <summary>
        /// Constructs a request based on a base url (with a trailing slash).
        /// </summary>
        /// <param name="baseUrl"></param>
        public AlbumsOfArtistRequest(string baseUrl)
        {
            // With this constructor no completion handler is registered, so GetAlbumsAsync only
            // runs the internal WorkCompleted.
            requestUrl = baseUrl + "release_groups_gid_v2/?gid=";
        }

        /// <summary>
        /// The workcompleted callback.
        /// </summary>
        private event RunWorkerCompletedEventHandler workCompleted;

        // holds the numbers used for accessing the attributes in the response splitted string.
        private enum ReleaseGroupAttribute
        {
            Name = 1,
            UrlToCoverPicture = 2,
            ReleaseYear = 3,
            ASIN = 4,
            ReleaseId = 6
        }

        /// <summary>
        /// Returns a list of all release-groups without reentrance risk.
        /// </summary>
        /// <param name="artistId"></param>
        /// <returns></returns>
        public List<MusicReleaseGroup> GetAlbumsSync(string artistId)
        {
            // The sender is null, so DoWork skips the cancellation check and always parses the
            // whole response.
            var e = new DoWorkEventArgs(artistId);
            DoWork(null, e);
            return (List<MusicReleaseGroup>)e.Result;
        }

        private void DoWork(object sender, DoWorkEventArgs eventArgs)
        {
            string artistId = eventArgs.Argument as string;
            List<MusicReleaseGroup> result = new List<MusicReleaseGroup>();
            eventArgs.Result = result;

            // Empty or null ids yield an empty list as the result, not a cancelled run.
            if (string.IsNullOrEmpty(artistId))
            {
                // nothing to do here
                // don't set eventArgs.Cancel = true => consumer code would cancel all further (potentially useful) requests.
                return;
            }
            // Returns an empty string on any request failure, which parses to an empty list.
            string response = WebRequest(artistId);

            BackgroundWorker bw = sender as BackgroundWorker;
            // Cancellation is only seen after the web request has finished; the request itself is
            // not interrupted.
            if (bw != null && bw.CancellationPending)
            {
                eventArgs.Cancel = true;
                return;
            }

            result.AddRange(ParseResponse(response));
        }

        /// <summary>
        /// Clears the worker so that a later Cancel does nothing.
        /// </summary>
        private void WorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            worker = null;
        }

        private List<MusicReleaseGroup> ParseResponse(string response)
        {
            List<MusicReleaseGroup> releaseGroups = new List<MusicReleaseGroup>(10);

            string[] lines = response.Split('\n');
            foreach (string line in lines)
            {
                string[] attributes = line.Split('\t');
                // Lines with any other field count are skipped, including the empty line after a
                // trailing newline.
                if (attributes.Length == 7)
                {
                    MusicReleaseGroup releaseGroup = new MusicReleaseGroup(attributes[(int)ReleaseGroupAttribute.ReleaseId], attributes[(int)ReleaseGroupAttribute.Name]);
                    releaseGroup.UrlToCoverPicture = attributes[(int)ReleaseGroupAttribute.UrlToCoverPicture];
                    string year = attributes[(int)ReleaseGroupAttribute.ReleaseYear];
                    if (!string.IsNullOrEmpty(year))
                    {
                        // Only the part before the first dash is used, e.g. "1999-05-01" gives
                        // 1999. int.Parse throws if that part is not a number.
                        string[] asin = year.Split('-');
                        releaseGroup.ReleaseYear = int.Parse(asin[0]);
                    }
                    releaseGroup.ASIN = attributes[(int)ReleaseGroupAttribute.ASIN];
                    releaseGroups.Add(releaseGroup);
                }
            }
            return releaseGroups;
        }

        private string WebRequest(string artistId)
        {
            string result = String.Empty;

            StringBuilder request = new StringBuilder(this.requestUrl);
            request.Append(artistId);
            WebRequest webRequest = System.Net.WebRequest.Create(request.ToString());

            HttpWebResponse response = null;
            StreamReader reader = null;

            try
            {
                // The result is null for a non-HTTP response; the resulting exception is caught
                // below and only logged.
                response = webRequest.GetResponse() as HttpWebResponse;
                reader = new StreamReader(response.GetResponseStream());
                result = reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers see an empty response rather than
                // an exception.
                Logger.Instance().WriteLog(LogLevels.LOG_LEVEL_EXCEPT, ex.Message);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }

                if (reader != null)
                {
                    reader.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Cancels the request for the release groups (worker).
        /// </summary>
        public void Cancel()
        {
            if (worker != null)
            {
                worker.CancelAsync();
            }
        }

        /// <summary>
        /// Starts the request for the release groups.
        /// </summary>
        /// <param name="artistId"></param>
        public void GetAlbumsAsync(string artistId)
        {
            // Any running worker is asked to stop first. Its completion handlers still fire once
            // it ends.
            Cancel();
            worker = new BackgroundWorker();
            worker.DoWork += this.DoWork;
            // Registered before the caller's handler, so the worker reference is cleared before
            // the caller is notified.
            worker.RunWorkerCompleted += this.WorkCompleted;
            worker.RunWorkerCompleted += this.workCompleted;
            worker.WorkerSupportsCancellation = true;
            worker.RunWorkerAsync(artistId);
        }

    }
}
