using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelsaTra.Utils;
using IxroVex;
using jData.media;
using ManagedInterfaces;
using Wishlist;

namespace MOPComponent
{
    /// <summary>
    /// The music organizer as the other tabs see it, over the music collection. The second device
    /// is a drive whose music folder receives exported files. The tab and mini player logic hook in
    /// through the actions for in-place tag edits, selection and wishlist sessions.
    /// </summary>
    public class MusicOrganizerManaged : MusicOrganizerManagedBase
    {
        private readonly MusicCollection mo;
        private char? secondDrive;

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
            get { return secondDrive.HasValue ? Path.Combine(secondDrive.Value + ":" + Path.DirectorySeparatorChar, "Music") : null; }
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
        /// Copies the files to the second device, or into the collection.
        /// </summary>
        public override void Drop_SecondDeviceActivated(string[] dragFilePaths, bool copyToSecondDevice)
        {
            if (copyToSecondDevice && !SecondDeviceIsEjected())
                copyFiles(dragFilePaths, SecondDeviceFolder);
            else
                addFiles(dragFilePaths);
        }

        public override bool SecondDeviceIsEjected()
        {
            return !secondDrive.HasValue || !new DriveInfo(secondDrive.Value.ToString()).IsReady;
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
            secondDrive = drive;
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
        /// Dropped files outside the music folders are copied into the first one.
        /// </summary>
        public void addFiles(IEnumerable<string> files)
        {
            List<string> folders = mo.MusicFolders;
            foreach (string file in files)
            {
                bool inside = folders.Any(f => Path.GetFullPath(file).StartsWith(Path.GetFullPath(f), StringComparison.OrdinalIgnoreCase));
                if (inside || folders.Count == 0)
                    mo.addFile(file);
                else
                    copyFiles(new[] { file }, folders[0]).ForEach(f => mo.addFile(f));
            }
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
