using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelsaTra.Utils;
using MOP;
using Newtonsoft.Json;

namespace MOPComponent
{
    /// <summary>
    /// The music collection: the media files under the music folders, their tags and the
    /// playlists, kept in one store file the program owns. Tags are read and written with TagLib.
    /// All members may be called from any thread.
    /// </summary>
    public class MusicCollection
    {
        private static readonly string[] mediaExtensions = { ".mp3", ".m4a", ".aac", ".ogg", ".flac", ".wma", ".wav",
                                                             ".mp4", ".m4v", ".wmv", ".avi", ".mkv", ".webm" };

        /// <summary>
        /// What the store file holds.
        /// </summary>
        private class Store
        {
            public List<string> MusicFolders = new List<string>();
            public List<MoTrack> Tracks = new List<MoTrack>();
            public List<MoPlaylist> Playlists = new List<MoPlaylist>();
        }

        /// <summary>
        /// The playlist the files added one by one (downloads, drops) go to, newest last.
        /// </summary>
        public const string Last1000PlaylistName = "Last 1000";

        private readonly object sync = new object();
        private readonly string storeFile;
        private Store store = new Store();

        /// <summary>
        /// Loads the store file when it exists; a damaged file starts an empty collection.
        /// </summary>
        public MusicCollection(string storeFile)
        {
            this.storeFile = storeFile;
            if (File.Exists(storeFile))
            {
                try
                {
                    store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(storeFile)) ?? new Store();
                }
                catch (Exception ex)
                {
                    Logger.Instance().WriteLog(LogLevels.ERROR, "MusicCollection: cannot read " + storeFile + ": " + ex.Message);
                }
            }
        }

        public List<string> MusicFolders
        {
            get { lock (sync) return new List<string>(store.MusicFolders); }
            set { lock (sync) { store.MusicFolders = new List<string>(value); save(); } }
        }

        public List<MoTrack> getTracks()
        {
            lock (sync) return new List<MoTrack>(store.Tracks);
        }

        /// <summary>
        /// Reads every media file under the music folders (and their subfolders) again. Tracks
        /// whose files are gone leave the collection. Returns false when no folder exists.
        /// </summary>
        public bool scan()
        {
            List<string> folders = MusicFolders.Where(Directory.Exists).ToList();
            List<MoTrack> tracks = folders.SelectMany(readFolder).ToList();
            lock (sync)
            {
                store.Tracks = tracks;
                save();
            }
            return folders.Count > 0;
        }

        /// <summary>
        /// The media files under the folder (and its subfolders) with their tags, e.g. those on a device.
        /// </summary>
        public static List<MoTrack> readFolder(string folder)
        {
            return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Where(isMediaFile).Select(readTrack).ToList();
        }

        /// <summary>
        /// Adds a file (or reads it again when it is in the collection already), e.g. a finished
        /// download or a dropped file. Returns null for files that are not media files.
        /// </summary>
        public MoTrack addFile(string filePath)
        {
            if (!File.Exists(filePath) || !isMediaFile(filePath))
                return null;
            MoTrack track = update(filePath);
            lock (sync)
            {
                MoPlaylist last = getPlaylist(Last1000PlaylistName) ?? createPlaylist(Last1000PlaylistName);
                last.Files.RemoveAll(f => samePath(f, filePath));
                last.Files.Add(filePath);
                if (last.Files.Count > 1000)
                    last.Files.RemoveAt(0);
                save();
            }
            return track;
        }

        /// <summary>
        /// Reads the file's tags again into the collection.
        /// </summary>
        private MoTrack update(string filePath)
        {
            MoTrack track = readTrack(filePath);
            lock (sync)
            {
                store.Tracks.RemoveAll(t => samePath(t.FilePath, filePath));
                store.Tracks.Add(track);
                save();
            }
            return track;
        }

        /// <summary>
        /// Writes artist and title into the file's tags and keeps the collection in step.
        /// </summary>
        public bool saveTags(string filePath, string artist, string title)
        {
            return changeTags(filePath, tag => { tag.Performers = new[] { artist }; tag.Title = title; });
        }

        /// <summary>
        /// Changes the file's tags, saves them into the file and keeps the collection in step.
        /// </summary>
        public bool changeTags(string filePath, Action<TagLib.Tag> change)
        {
            try
            {
                using (TagLib.File file = TagLib.File.Create(filePath))
                {
                    change(file.Tag);
                    file.Save();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "MusicCollection: cannot write tags of " + filePath + ": " + ex.Message);
                return false;
            }
            update(filePath);
            return true;
        }

        /// <summary>
        /// The image becomes the file's only picture, as its front cover.
        /// </summary>
        public bool setCover(string filePath, string imagePath)
        {
            return File.Exists(imagePath) && changeTags(filePath, tag => tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(imagePath) { Type = TagLib.PictureType.FrontCover } });
        }

        /// <summary>
        /// The file's first picture, written to an image file of its own in the temp folder (named
        /// after its content, so an image a view still shows is not written again); null when the
        /// file holds none.
        /// </summary>
        public static string getCover(string filePath)
        {
            try
            {
                using (TagLib.File file = TagLib.File.Create(filePath))
                {
                    TagLib.IPicture picture = file.Tag.Pictures.FirstOrDefault();
                    if (picture == null)
                        return null;
                    string folder = Path.Combine(Path.GetTempPath(), "MusicOrganizerCovers");
                    Directory.CreateDirectory(folder);
                    string image = Path.Combine(folder, GenUtils.CalculateMD5Hash(Convert.ToBase64String(picture.Data.Data)) + (picture.MimeType == "image/png" ? ".png" : ".jpg"));
                    if (!File.Exists(image))
                        File.WriteAllBytes(image, picture.Data.Data);
                    return image;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.WARN, "MusicCollection: cannot read the cover of " + filePath + ": " + ex.Message);
                return null;
            }
        }

        public List<string> getArtists()
        {
            lock (sync)
                return store.Tracks.Select(t => t.Artist).Where(a => !string.IsNullOrEmpty(a))
                                   .Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(a => a).ToList();
        }

        public List<string> getGenres()
        {
            lock (sync)
                return store.Tracks.Select(t => t.Genre).Where(g => !string.IsNullOrEmpty(g))
                                   .Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(g => g).ToList();
        }

        /// <summary>
        /// Tracks of the artist with the title, both compared without case; an empty title
        /// matches every track of the artist.
        /// </summary>
        public List<MoTrack> findTracks(string artist, string title)
        {
            lock (sync)
                return store.Tracks.Where(t => sameText(t.Artist, artist) && (string.IsNullOrEmpty(title) || sameText(t.Title, title))).ToList();
        }

        #region playlists

        /// <summary>
        /// Returns null when a playlist of that name exists already.
        /// </summary>
        public MoPlaylist createPlaylist(string name)
        {
            lock (sync)
            {
                if (getPlaylist(name) != null)
                    return null;
                MoPlaylist playlist = new MoPlaylist() { Name = name };
                store.Playlists.Add(playlist);
                save();
                return playlist;
            }
        }

        public MoPlaylist getPlaylist(string name)
        {
            lock (sync)
                return store.Playlists.FirstOrDefault(p => sameText(p.Name, name));
        }

        /// <summary>
        /// Inserts the files at targetIdx (appends for -1 or an index past the end).
        /// </summary>
        public bool addToPlaylist(string name, IEnumerable<string> files, int targetIdx)
        {
            lock (sync)
            {
                MoPlaylist playlist = getPlaylist(name);
                if (playlist == null)
                    return false;
                if (targetIdx < 0 || targetIdx > playlist.Files.Count)
                    targetIdx = playlist.Files.Count;
                playlist.Files.InsertRange(targetIdx, files);
                save();
                return true;
            }
        }

        public List<MoPlaylist> getPlaylists()
        {
            lock (sync) return new List<MoPlaylist>(store.Playlists);
        }

        /// <summary>
        /// False when the playlist is missing or the new name is taken.
        /// </summary>
        public bool renamePlaylist(string name, string newName)
        {
            lock (sync)
            {
                MoPlaylist playlist = getPlaylist(name);
                if (playlist == null || string.IsNullOrWhiteSpace(newName) || (getPlaylist(newName) != null && !sameText(name, newName)))
                    return false;
                playlist.Name = newName;
                save();
                return true;
            }
        }

        public void deletePlaylist(string name)
        {
            lock (sync)
            {
                store.Playlists.RemoveAll(p => sameText(p.Name, name));
                save();
            }
        }

        public void removeFromPlaylist(string name, IEnumerable<string> files)
        {
            lock (sync)
            {
                MoPlaylist playlist = getPlaylist(name);
                if (playlist == null)
                    return;
                HashSet<string> gone = new HashSet<string>(files, StringComparer.OrdinalIgnoreCase);
                playlist.Files.RemoveAll(gone.Contains);
                save();
            }
        }

        #endregion

        /// <summary>
        /// Deletes the file from disk and takes it out of the collection and its playlists.
        /// </summary>
        public void deleteFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                    File.Delete(filePath);
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "MusicCollection: cannot delete " + filePath + ": " + ex.Message);
                return;
            }
            lock (sync)
            {
                store.Tracks.RemoveAll(t => samePath(t.FilePath, filePath));
                store.Playlists.ForEach(p => p.Files.RemoveAll(f => samePath(f, filePath)));
                save();
            }
        }

        /// <summary>
        /// Groups of tracks with the same artist and title (without case). The first track of
        /// each group is the one kept visible: the oldest or newest recording, or for the best
        /// one the highest bitrate, then the longest.
        /// </summary>
        public List<List<MoTrack>> getDuplicates(DuplicatesRecodingDate keep)
        {
            lock (sync)
            {
                return store.Tracks.Where(t => !string.IsNullOrEmpty(t.Artist) && !string.IsNullOrEmpty(t.Title))
                    .GroupBy(t => t.Artist.Trim().ToLowerInvariant() + "\n" + t.Title.Trim().ToLowerInvariant())
                    .Where(g => g.Count() > 1)
                    .Select(g =>
                    {
                        switch (keep)
                        {
                            case DuplicatesRecodingDate.RecordingDateOldest:
                                return g.OrderBy(t => t.RecordingDate).ToList();
                            case DuplicatesRecodingDate.RecordingDateNewest:
                                return g.OrderByDescending(t => t.RecordingDate).ToList();
                            default:
                                return g.OrderByDescending(t => t.Bitrate).ThenByDescending(t => t.DurationSeconds).ToList();
                        }
                    }).ToList();
            }
        }

        public static bool isMediaFile(string filePath)
        {
            return mediaExtensions.Contains(Path.GetExtension(filePath).ToLowerInvariant());
        }

        private static bool sameText(string a, string b)
        {
            return string.Compare((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        private static bool samePath(string a, string b)
        {
            return string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the file lies in the folder or one of its subfolders.
        /// </summary>
        public static bool isInFolder(string filePath, string folder)
        {
            string full = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(full, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A file TagLib cannot read is still listed, under its file name.
        /// </summary>
        private static MoTrack readTrack(string filePath)
        {
            MoTrack track = new MoTrack() { FilePath = filePath, RecordingDate = File.GetLastWriteTime(filePath) };
            try
            {
                using (TagLib.File file = TagLib.File.Create(filePath))
                {
                    track.Artist = file.Tag.FirstPerformer;
                    track.Title = file.Tag.Title;
                    track.Album = file.Tag.Album;
                    track.Genre = file.Tag.FirstGenre;
                    track.Bitrate = file.Properties.AudioBitrate;
                    track.DurationSeconds = file.Properties.Duration.TotalSeconds;
                    track.HasVideo = (file.Properties.MediaTypes & TagLib.MediaTypes.Video) != 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.WARN, "MusicCollection: cannot read tags of " + filePath + ": " + ex.Message);
            }
            if (string.IsNullOrEmpty(track.Title))
                track.Title = Path.GetFileNameWithoutExtension(filePath);
            return track;
        }

        private void save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(storeFile)));
                File.WriteAllText(storeFile, JsonConvert.SerializeObject(store, Formatting.Indented));
            }
            catch (Exception ex)
            {
                Logger.Instance().WriteLog(LogLevels.ERROR, "MusicCollection: cannot write " + storeFile + ": " + ex.Message);
            }
        }
    }
}
