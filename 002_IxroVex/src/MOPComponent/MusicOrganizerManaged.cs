using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelsaTra.Utils;
using IxroVex;
using jData.media;
using ManagedInterfaces;
using MOP;
using Wishlist;

namespace MOPComponent
{
    /// <summary>
    /// The music organizer as the other tabs see it, over the music collection. The second device
    /// is a drive or folder whose music folder receives exported files. The tab and mini player
    /// logic hook in through the actions for in-place tag edits, selection and wishlist sessions.
    /// </summary>
    public class MusicOrganizerManaged : MusicOrganizerManagedBase
    {
        private readonly MusicCollection mo;
        private readonly DeviceCopy copy = new DeviceCopy();
        private readonly MoDeviceViewModel secondDeviceViewModel = new MoDeviceViewModel();
        private string secondDevice;

        /// <summary>
        /// Set while the tab edits tags in place; SaveTags/UndoTags end the edit (true keeps it).
        /// </summary>
        public Action<bool> FinishTagsEdit { get; set; }
        public bool TagsEditPending { get; set; }

        /// <summary>
        /// Selects artist, album or track in the organizer's views.
        /// </summary>
        public Action<string, string, string> SelectInCollection { get; set; }

        /// <summary>
        /// Shows the playlist of that name in the mini player.
        /// </summary>
        public Action<string> ShowPlaylist { get; set; }

        public MusicOrganizerManaged(MusicCollection mo)
        {
            this.mo = mo;
            actionOnAccountChanged = (account, loggedIn) => { };
        }

        public MusicCollection Collection
        {
            get { return mo; }
        }

        public void start(ITormeraInterfaces tormeraInterfaces)
        {
            initFeatures(tormeraInterfaces);
            startOperations();
        }

        public void stop()
        {
            stopOperations();
        }

        /// <summary>
        /// The music folder of the second device (null when none is active).
        /// </summary>
        public string SecondDeviceFolder
        {
            get { return secondDevice != null ? Path.Combine(secondDevice, "Music") : null; }
        }

        /// <summary>
        /// Exports to and imports from the second device.
        /// </summary>
        public DeviceCopy Copy
        {
            get { return copy; }
        }

        /// <summary>
        /// What the views show of the second device.
        /// </summary>
        public MoDeviceViewModel SecondDevice
        {
            get { return secondDeviceViewModel; }
        }

        protected override DateTime getTimeInfoForLocalTrackItems()
        {
            return DateTime.UtcNow;
        }

        protected override void getLocalTrackItemsForArtistAndTracks(string artist, string title, List<LocalTrackForUpload> items)
        {
            foreach (MoTrack track in mo.findTracks(artist, title))
                items.Add(new LocalTrackForUpload() { artist = track.Artist, title = track.Title, duration = (int)track.DurationSeconds });
        }

        protected override string getDeviceIdForLocalTrackItems()
        {
            return TormeraInfo.Instance.GetUUID();
        }

        public override bool hasUnsavedTags()
        {
            return TagsEditPending;
        }

        public override void setTab(ETabButtonsSelection tab)
        {
        }

        public override void onActiveTabStateChanged(ETabButtonsSelection tabSelection)
        {
        }

        public override ETypeOfMODraggedFiles_SecondDeviceActivated GetTypeOfDraggedFiles_SecondDeviceActivated(string[] dragFilePaths)
        {
            string second = SecondDeviceFolder;
            if (second != null && dragFilePaths.Any(p => p.StartsWith(second, StringComparison.OrdinalIgnoreCase)))
                return ETypeOfMODraggedFiles_SecondDeviceActivated.SecondDeviceFiles;
            HashSet<string> own = new HashSet<string>(mo.getTracks().Select(t => t.FilePath), StringComparer.OrdinalIgnoreCase);
            return dragFilePaths.Any(own.Contains) ? ETypeOfMODraggedFiles_SecondDeviceActivated.FirstDeviceFiles
                                                  : ETypeOfMODraggedFiles_SecondDeviceActivated.NoMOFiles;
        }

        /// <summary>
        /// Copies the files to the second device (a file fails while no device is there), or into
        /// the collection.
        /// </summary>
        public override void Drop_SecondDeviceActivated(string[] dragFilePaths, bool copyToSecondDevice)
        {
            if (copyToSecondDevice)
                copy.start(dragFilePaths, true, file => !SecondDeviceIsEjected() && copyFiles(new[] { file }, SecondDeviceFolder).Count == 1);
            else
                copy.start(dragFilePaths, false, file => addFiles(new[] { file }).Count == 1);
        }

        public override bool SecondDeviceIsEjected()
        {
            return secondDevice == null || !Directory.Exists(secondDevice);
        }

        public override void DropToMOTab(ETabButtonsSelection tab, string[] dragFilePaths)
        {
            addFiles(dragFilePaths);
        }

        /// <summary>
        /// The organizer draws nothing itself; its views take the skin from the window.
        /// </summary>
        public override void LoadSkin()
        {
        }

        public override void setActiveDevice(char drive)
        {
            setActiveDevice(drive + ":" + Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The second device is the drive or folder at rootFolder.
        /// </summary>
        public void setActiveDevice(string rootFolder)
        {
            secondDevice = rootFolder;
            secondDeviceViewModel.Text = rootFolder;
            secondDeviceViewModel.IsMissing = SecondDeviceIsEjected();
        }

        /// <summary>
        /// The devices to choose from: the removable drives and the active device, which is the
        /// current one.
        /// </summary>
        public void fillDevices(DeviceConfigDataModel model)
        {
            model.reset();
            List<string> roots = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable && d.IsReady).Select(d => d.RootDirectory.FullName).ToList();
            if (secondDevice != null && !roots.Contains(secondDevice, StringComparer.OrdinalIgnoreCase))
                roots.Add(secondDevice);
            foreach (string root in roots)
            {
                DeviceConfigItem device = new DeviceConfigItem() { Name = root, Description = Path.GetFileName(root.TrimEnd(Path.DirectorySeparatorChar)),
                                                                   CurrentDeviceType = DeviceConfigItem.EDeviceType.ImportExport,
                                                                   IsCurrent = string.Equals(root, secondDevice, StringComparison.OrdinalIgnoreCase), IsOffline = !Directory.Exists(root) };
                model.ConfiguredDevices.Add(device);
                if (device.IsCurrent)
                    model.CurrentDevice = model.currentDevice = device;
            }
            model.IsEmpty = roots.Count == 0;
            model.EmptyText = model.IsEmpty ? "No device connected" : null;
            model.NotifyAll();
        }

        /// <summary>
        /// The media files on the second device (none while it is missing).
        /// </summary>
        public List<MoTrack> getSecondDeviceTracks()
        {
            return SecondDeviceIsEjected() || !Directory.Exists(SecondDeviceFolder) ? new List<MoTrack>() : MusicCollection.readFolder(SecondDeviceFolder);
        }

        /// <summary>
        /// The installer's folder joins the music folders (the user's music folder when none is
        /// set), then the collection is read again.
        /// </summary>
        public override bool scanMusicCollection(string installerMusicCollectionFolder)
        {
            List<string> folders = mo.MusicFolders;
            if (folders.Count == 0)
                folders.Add(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
            if (!string.IsNullOrEmpty(installerMusicCollectionFolder) && !folders.Contains(installerMusicCollectionFolder, StringComparer.OrdinalIgnoreCase))
                folders.Add(installerMusicCollectionFolder);
            mo.MusicFolders = folders;
            return mo.scan();
        }

        public override TagsMenuActionsState getTagsMenuActionsState(MoFunctionsLocation location)
        {
            return TagsEditPending ? TagsMenuActionsState.SaveTags | TagsMenuActionsState.UndoTags : TagsMenuActionsState.None;
        }

        public override void onTagsMenuAction(TagsMenuActions action, object parameter = null)
        {
            if (TagsEditPending && FinishTagsEdit != null)
                FinishTagsEdit(action == TagsMenuActions.SaveTags);
        }

        public override IEnumerable<string> getMusicCollectionGenresList()
        {
            return mo.getGenres();
        }

        public override bool isArtistInMusicCollection(string artist)
        {
            return mo.findTracks(artist, null).Count > 0;
        }

        public override void selectArtistAlbumOrTrackInMusicCollection(string artist, string album, string track)
        {
            if (SelectInCollection != null)
                SelectInCollection(artist, album, track);
        }

        public override List<string> getMusicArtists()
        {
            return mo.getArtists();
        }

        public override void markTracksAvailableInMO(IEnumerable<IArtistTrackInMO> tracks)
        {
            foreach (IArtistTrackInMO track in tracks)
            {
                if (mo.findTracks(track.getArtist(), track.getTitle()).Count > 0)
                    track.setIsAlreadyInMO();
            }
        }

        /// <summary>
        /// TagsViewModel carries no tag values, so there is nothing to write yet; true when the
        /// movie is in the collection.
        /// </summary>
        public override bool setMovieTags(string uid, TagsViewModel tags)
        {
            return tags != null && mo.getTracks().Any(t => t.HasVideo && string.Equals(t.FilePath, uid, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A wishlist session is the playlist named after it; returns its track count.
        /// </summary>
        public override int startWishlistTormeraSession(string sessionName)
        {
            MoPlaylist playlist = mo.getPlaylist(sessionName) ?? mo.createPlaylist(sessionName);
            return playlist.Files.Count;
        }

        public override bool hasWishlistSession(string sessionName)
        {
            return mo.getPlaylist(sessionName) != null;
        }

        public override void switchToWishlistSession(string sessionName, bool selectLast1000IfSessionIsNotFound)
        {
            string name = hasWishlistSession(sessionName) ? sessionName : (selectLast1000IfSessionIsNotFound ? MusicCollection.Last1000PlaylistName : null);
            if (name != null && ShowPlaylist != null)
                ShowPlaylist(name);
        }

        /// <summary>
        /// Wished artists are looked up in the collection, so the wishes tab can tell which it has.
        /// </summary>
        protected override void onWishesAddedOrRemoved(IEnumerable<BaseWish> wishes, bool added)
        {
            foreach (BaseWish wish in wishes)
                Logger.Instance().WriteLog(LogLevels.VERBOSE, "MusicOrganizer: wish " + (added ? "added" : "removed") + ": " + wish.Artist
                                                             + (added && isArtistInMusicCollection(wish.Artist) ? " (in the collection)" : string.Empty));
        }

        /// <summary>
        /// Dropped media files outside the music folders (and not in the collection yet) are copied
        /// into the first one; other files are left where they are. Returns the collection's paths of
        /// the files that joined it.
        /// </summary>
        public List<string> addFiles(IEnumerable<string> files)
        {
            List<string> folders = mo.MusicFolders;
            HashSet<string> known = new HashSet<string>(mo.getTracks().Select(t => Path.GetFullPath(t.FilePath)), StringComparer.OrdinalIgnoreCase);
            List<string> added = new List<string>();
            foreach (string file in files.Where(MusicCollection.isMediaFile))
            {
                bool inside = known.Contains(Path.GetFullPath(file)) || folders.Any(f => MusicCollection.isInFolder(file, f));
                added.AddRange((inside || folders.Count == 0 ? new List<string>() { file } : copyFiles(new[] { file }, folders[0])).Where(f => mo.addFile(f) != null));
            }
            return added;
        }

        /// <summary>
        /// Asks before deleting the files from disk and the collection, naming the playlists that
        /// hold them; false when the user keeps them.
        /// </summary>
        public bool deleteFiles(List<string> files)
        {
            MoAskDeleteFilesDialogViewModel ask = new MoAskDeleteFilesDialogViewModel(MoAskDeleteFilesDialogViewModel.EDialogMode.Delete)
                                                  { MainInstruction = "Delete " + files.Count + " file(s) from disk?", filesCount = files.Count };
            foreach (MoPlaylist playlist in mo.getPlaylists().Where(p => p.Files.Intersect(files, StringComparer.OrdinalIgnoreCase).Any()))
                ask.Playlists.Add(playlist.Name);
            if (files.Count == 0 || !CytaRoCallbacks.Action_MoAskDeleteFiles(ask))
                return false;
            files.ForEach(mo.deleteFile);
            return true;
        }

        /// <summary>
        /// Appends the files to the playlist (the last-added playlist when none is named) and shows
        /// it in the mini player.
        /// </summary>
        public void appendToPlaylist(string name, IEnumerable<string> files)
        {
            if (string.IsNullOrEmpty(name))
                name = MusicCollection.Last1000PlaylistName;
            if (mo.getPlaylist(name) == null)
                mo.createPlaylist(name);
            mo.addToPlaylist(name, files, -1);
            if (ShowPlaylist != null)
                ShowPlaylist(name);
        }

        /// <summary>
        /// The cover in the file and the images next to it, the file's own first.
        /// </summary>
        public void getCovers(string filePath, CoversViewModel covers)
        {
            string own = MusicCollection.getCover(filePath);
            covers.Title = "Cover";
            covers.MainInstruction = Path.GetFileName(filePath);
            covers.OriginalCover = covers.CurrentCover = own == null ? null : new CoverInfo() { Cover = own, Description = "In the file" };
            covers.AvailableCovers.Clear();
            if (own != null)
                covers.AvailableCovers.Add(covers.OriginalCover);
            foreach (string image in Directory.EnumerateFiles(Path.GetDirectoryName(Path.GetFullPath(filePath)))
                                              .Where(f => new[] { ".jpg", ".jpeg", ".png" }.Contains(Path.GetExtension(f).ToLowerInvariant())))
                covers.AvailableCovers.Add(new CoverInfo() { Cover = image, Description = Path.GetFileName(image) });
        }

        /// <summary>
        /// Completes the files' tags from the server's catalogue (asking through the tags dialogs);
        /// returns how many files were changed.
        /// </summary>
        public int autotag(IEnumerable<string> files)
        {
            HashSet<string> chosen = new HashSet<string>(files, StringComparer.OrdinalIgnoreCase);
            return new MoAutotagger(mo, mo.getTracks().Where(t => chosen.Contains(t.FilePath))).run();
        }

        /// <summary>
        /// Asks what the movie is (the movie tags dialog) and writes its title into the file; a TV
        /// series' season and episode go into the disc and track numbers. False when skipped.
        /// </summary>
        public bool autotagMovie(string filePath, string title)
        {
            MovieAutotaggingParams taggingParams = new MovieAutotaggingParams() { targetName = Path.GetFileName(filePath), canEditTags = true, isSaveTags = true,
                                                                                  searchInput = new MovieAutotaggingSearchInput() { Title = title } };
            if (CytaRoCallbacks.Action_AutotagMovie(taggingParams) == null)
                return false;
            MovieAutotaggingSearchInput input = taggingParams.searchInput;
            return mo.changeTags(filePath, tag =>
            {
                uint season, episode;
                tag.Title = input.Title;
                if (input.IsTVSeries && uint.TryParse(input.SeasonNr, out season) && uint.TryParse(input.EpisodeNr, out episode))
                {
                    tag.Disc = season;
                    tag.Track = episode;
                }
            });
        }

        private static List<string> copyFiles(IEnumerable<string> files, string folder)
        {
            List<string> copied = new List<string>();
            Directory.CreateDirectory(folder);
            foreach (string file in files.Where(File.Exists))
            {
                string target = Path.Combine(folder, Path.GetFileName(file));
                File.Copy(file, target, true);
                copied.Add(target);
            }
            return copied;
        }
    }
}
