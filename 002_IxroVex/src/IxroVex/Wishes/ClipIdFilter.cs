/*
 * Remembers which clip id and flag pairs have already been taken, keeping them in an in-memory set
 * backed by a tab-separated file that only ever grows by appended rows. Load rebuilds the set from
 * the file, AddClipId adds a pair to the set and appends a row, clipWasDownloadedOnce answers
 * lookups from the set, and Clear empties the set and deletes the file. Every access to the set
 * happens under lock(this). IOException from file access is logged, not thrown, so the set can
 * differ from the file after a failure.
 */
using log4net;
using BelsaTra.BaseServices.DebugUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IxroVex.Wishes
{
    public class ClipIdFilter 
    {
        /// <summary>
        /// Settable shared instance; nothing here assigns it, so callers must create and store one
        /// before using it.
        /// </summary>
        public static ClipIdFilter Instance { get; set; }

        ILog log;
        string filename;

        /// <summary>
        /// Each entry combines the id and flag via GetKey, so the same id with true and with false
        /// counts as two separate entries.
        /// </summary>
        HashSet<string> clipIdsWithAvFlag;

        public ClipIdFilter( string filename )
        {
            log = LogManager.GetLogger("Filters.ClipIdFilter");
            
            this.filename = filename;
            clipIdsWithAvFlag = new HashSet<string>();
        }

        public void Clear()
        {
            lock (this)
            {
                // The set is replaced before the delete, so memory is empty even when deleting the
                // file fails.
                clipIdsWithAvFlag = new HashSet<string>();
                try
                {
                    if (File.Exists(filename))
                    {
                        File.Delete(filename);
                    }
                }
                catch (IOException ex)
                {
                    log.Error("failed to delete ClipIdFilter file: " + ex);
                }
            }
        }

        public void Load()
        {
            using (new ScopedTraceNET("ClipIdFilter.Load"))
            {
                lock (this)
                {
                    // Starts from an empty set; a missing file leaves it empty, and an IOException
                    // midway keeps the rows parsed up to that point.
                    clipIdsWithAvFlag = new HashSet<string>();
                    if (File.Exists(filename))
                    {
                        try
                        {
                            using (StreamReader sr = File.OpenText(filename))
                            {
                                Parse(sr);
                            }
                        }
                        catch (IOException ex)
                        {
                            log.Error("failed to load ClipIdFilter file: " + ex);
                        }
                    }
                }
            }
        }

        public void AddClipId(string clipId, bool avFlag, string artist, string title, string reason)
        {
            if (String.IsNullOrEmpty(clipId))
            {
                return;
            }

            lock (this)
            {
                string key = GetKey(clipId, avFlag);
                // A pair already present is neither added again nor appended again, so the file
                // holds each pair at most once per run.
                if (clipIdsWithAvFlag.Contains(key))
                {
                    log.WarnFormat("clipId={0} with avFlag={1} already existed", clipId, avFlag);
                    return;
                }

                clipIdsWithAvFlag.Add(key);

                {
                    // Saving inside the lock keeps appends from concurrent callers on this
                    // instance from interleaving within one row.
                    Save(clipId, avFlag, artist, title, reason);
                    log.DebugFormat("added clip={0} avFlag={1}", clipId, avFlag);
                }
            }
        }

        public bool clipWasDownloadedOnce(string clipId, bool avFlag)
        {
            if (String.IsNullOrEmpty(clipId))
            {
                return false;
            }

            lock (this)
            {
                return clipIdsWithAvFlag.Contains(GetKey(clipId, avFlag));
            }
        }

        private void Parse(StreamReader r)
        {
            string line;
            while ((line = r.ReadLine()) != null)
            {
                string[] fs = line.Split('\t');
                // Rows with fewer than two tab-separated fields are skipped; only the text "1" in
                // the second field counts as true, and the artist, title, time and reason fields
                // are ignored.
                if (fs.Length >= 2)
                {
                    string clipId = fs[0];
                    bool avFlag = fs[1] == "1";
                    clipIdsWithAvFlag.Add(GetKey(clipId, avFlag));
                }
            }
        }

        string GetKey(string clipId, bool avFlag)
        {
            // For example "abc" with true gives the key "abc#True".
            return clipId + "#" + avFlag.ToString();
        }

        private void Save(string clipId, bool avFlag, string artist, string title, string reason)
        {
            try
            {
                // AppendText creates the file if it does not exist, so the first added clip also
                // creates the file.
                using (StreamWriter w = File.AppendText(filename))
                {
                    WriteField(w, clipId);
                    WriteField(w, avFlag ? "1" : "0");
                    WriteField(w, artist);
                    WriteField(w, title);
                    // Local time of the append, written as text only and never read back by Parse.
                    WriteField(w, System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    WriteField(w, reason);
                    w.WriteLine();
                }
            }
            catch (IOException ex)
            {
                log.Error("failed to append to ClipIdFilter file: " + ex);
            }
        }

        private void WriteField(StreamWriter r, string value)
        {
            // Tabs inside a value become spaces so they cannot split the row; every field, the
            // last one included, is followed by a tab.
            r.Write(value.Replace('\t', ' '));
            r.Write('\t');
        }
    }
}
