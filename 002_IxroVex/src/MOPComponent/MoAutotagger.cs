using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AutoTagging;
using IxroVex;
using IxroVex.TormeraServerAPI;
using jData.media;

namespace MOPComponent
{
    /// <summary>
    /// Completes the tags of collection files from the server's catalogue. For each file the user
    /// picks how its tags are searched (by its tags, by its file name, or by artist and title typed
    /// in); the searches run on a worker thread while the progress dialog is open; then each file's
    /// found tags are shown and, for a file that has an artist already, the user picks how they are
    /// applied. Every question goes through the tags dialog callbacks.
    /// </summary>
    public class MoAutotagger : IMoAutotagger
    {
        /// <summary>
        /// One file: what it is searched by and what was found.
        /// </summary>
        private class Job
        {
            public MoTrack Track;
            public TagsSearchMethodType Method;
            public string Artist;
            public string Title;
            public TrackTags Found;
            public Album Album;
        }

        private readonly MusicCollection mo;
        private readonly List<Job> jobs;
        private readonly AutoCompleteTags_ProgressDialog_DataModel progress = new AutoCompleteTags_ProgressDialog_DataModel();
        private volatile bool cancelled;

        public MoAutotagger(MusicCollection mo, IEnumerable<MoTrack> tracks)
        {
            this.mo = mo;
            jobs = tracks.Select(t => new Job() { Track = t, Artist = t.Artist, Title = t.Title }).ToList();
        }

        /// <summary>
        /// Returns how many files got new tags; files whose search was stopped keep theirs.
        /// </summary>
        public int run()
        {
            foreach (Job job in jobs)
            {
                job.Method = CytaRoCallbacks.Action_SelectTagSearchMethod(new AutoCompleteTags_SelectTagSearchMethodDialog_DataModel() { FileName = job.Track.FilePath });
                if (job.Method == TagsSearchMethodType.Manually && !askArtistAndTitle(job))
                    job.Method = TagsSearchMethodType.Skip;
            }
            jobs.RemoveAll(j => j.Method == TagsSearchMethodType.Skip);
            if (jobs.Count == 0)
                return 0;
            CytaRoCallbacks.Action_LaunchAutotaggerProgressDialog(progress, this);
            return jobs.Count(apply);
        }

        public void startAutotaggerWorkerThread(Action workerThreadEndedNotification)
        {
            new Thread(() =>
            {
                foreach (Job job in jobs.TakeWhile(j => !cancelled))
                {
                    progress.CurrentFile = job.Track.FilePath;
                    search(job);
                }
                workerThreadEndedNotification();
            }) { IsBackground = true, Name = "MoAutotagger" }.Start();
        }

        public void cancelAutotagger()
        {
            cancelled = true;
        }

        private static bool askArtistAndTitle(Job job)
        {
            AutoCompleteTags_ManualTagsSearchDialog_DataModel dm = new AutoCompleteTags_ManualTagsSearchDialog_DataModel() { FileName = job.Track.FilePath, Artist = job.Artist, Title = job.Title };
            if (!CytaRoCallbacks.Action_ShowManualTagsSearchDialog(dm))
                return false;
            job.Artist = dm.Artist;
            job.Title = dm.Title;
            job.Method = TagsSearchMethodType.Manually;
            return true;
        }

        /// <summary>
        /// By file name the server recognizes the track from the name; otherwise it looks up artist
        /// and title. The album comes from the track found.
        /// </summary>
        private static void search(Job job)
        {
            if (job.Method == TagsSearchMethodType.ByFileName)
                job.Found = ArtistBrowserAPI.getMusicTrackTags(Path.GetFileNameWithoutExtension(job.Track.FilePath), "MusicOrganizer");
            else
            {
                Track track = ArtistBrowserAPI.getArtistTrack(job.Artist, job.Title);
                job.Found = track == null ? null : new TrackTags() { trackUID = track.trackUID, title = track.title, artist = track.artist, artistUID = track.artistUID, duration = track.duration };
            }
            job.Album = job.Found == null ? null : ArtistBrowserAPI.getAlbumOfArtistTrack(job.Found.artist, job.Found.title, null);
        }

        /// <summary>
        /// Shows the found tags; searching manually asks artist and title and searches again.
        /// </summary>
        private bool apply(Job job)
        {
            while (job.Found != null)
            {
                switch (CytaRoCallbacks.Action_ShowNewTagsFromInternetDialog(new AutoCompleteTags_NewTagsDialog_DataModel() { FileName = job.Track.FilePath, Artist = job.Found.artist, Title = job.Found.title }))
                {
                    case UseSingleFileResultType.Use:
                        return write(job);
                    case UseSingleFileResultType.Skip:
                        return false;
                }
                if (!askArtistAndTitle(job))
                    return false;
                search(job);
            }
            return false;
        }

        /// <summary>
        /// Filling the empty tags leaves those the file has; overwriting sets all found.
        /// </summary>
        private bool write(Job job)
        {
            ApplyTagsMethodType how = string.IsNullOrEmpty(job.Track.Artist) ? ApplyTagsMethodType.Overwrite
                : CytaRoCallbacks.Action_SelectApplyTagsMethod(new AutoCompleteTags_SelectApplyTagsMethodDialog_DataModel() { FileName = job.Track.FilePath, Artist = job.Track.Artist, Title = job.Track.Title });
            if (how == ApplyTagsMethodType.Skip)
                return false;
            bool all = how == ApplyTagsMethodType.Overwrite;
            return mo.changeTags(job.Track.FilePath, tag =>
            {
                uint year;
                if (all || string.IsNullOrEmpty(tag.FirstPerformer))
                    tag.Performers = new[] { job.Found.artist };
                if (all || string.IsNullOrEmpty(tag.Title))
                    tag.Title = job.Found.title;
                if (job.Album != null && (all || string.IsNullOrEmpty(tag.Album)))
                    tag.Album = job.Album.name;
                if (job.Album != null && (all || tag.Year == 0) && uint.TryParse(job.Album.year, out year))
                    tag.Year = year;
            });
        }
    }
}
