/*
 * Connects the mini player and the playlists tab to the playlists and tracks that Mo returns. User
 * actions call Mo. Then refreshPlaylists rebuilds the list of playlists, and showPlaylist rebuilds
 * the tracks of one view, either the mini player's or the tab's. Both views share the one filter
 * field. The constructor has to create playlistsSync before its first refreshPlaylists call,
 * because each refresh starts with playlistsSync.Reconcile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using MOP;

namespace MOPComponent
{
    /// <summary>
    /// The mini player and the playlists tab over the collection's playlists: the list of
    /// playlists, the shown playlist's tracks, creating, renaming, deleting, filling (drops, paste)
    /// and removing. Search links dropped as raw data and the audio cutter have no source here.
    /// </summary>
    public class MiniPlayerBusinessLogic : MopBusinessLogicBase, IMiniPlayerBusinessLogic
    {
        /// <summary>
        /// freeName starts from this name; if it is taken, the result becomes "New Playlist 2",
        /// then "New Playlist 3", and so on.
        /// </summary>
        private const string NewPlaylistName = "New Playlist";

        private readonly MiniPlayerDataModel dataModel = new MiniPlayerDataModel();
        private readonly MiniPlayerPlaylistsSync playlistsSync;
        /// <summary>
        /// One filter serves both views, so a filter typed for one view also narrows the other the
        /// next time that view is rebuilt. The empty string disables filtering.
        /// </summary>
        private string filter = string.Empty;

        public MiniPlayerBusinessLogic(MusicOrganizerManaged organizer)
            : base(organizer)
        {
            // The organizer can ask for a playlist to be shown. The list is rebuilt first, then
            // the named playlist goes into the mini player view.
            organizer.ShowPlaylist = name => { refreshPlaylists(); showPlaylist(dataModel.MiniplayerPlaylist, name); };
            dataModel.setCopyProgressViewModel(organizer.Copy.Progress);
            dataModel.setDevicesViewModels(organizer.SecondDevice);
            // This must come before refreshPlaylists below. refreshPlaylists calls
            // playlistsSync.Reconcile, which would fail on a null field. The sync also receives
            // refreshPlaylists as its callback.
            playlistsSync = new MiniPlayerPlaylistsSync(Mo, dataModel.PlaylistsSync, dataModel.LastPlaylistSync, refreshPlaylists);
            refreshPlaylists();
        }

        public MiniPlayerDataModel getDataModel()
        {
            return dataModel;
        }

        /// <summary>
        /// Each change of the playlists ends here, which also keeps them in step with the synchronized ones.
        /// </summary>
        private void refreshPlaylists()
        {
            playlistsSync.Reconcile();
            // The playlist's name doubles as its UUID. UnavailableTracks calls File.Exists on
            // every file of every playlist on each refresh. Only the playlist named
            // Last1000PlaylistName gets the LastPL type.
            dataModel.Playlists.PlaylistsList = new ObservableCollection<object>(Mo.getPlaylists().Select(p => (object)new PlaylistItem()
            {
                PlaylistName = p.Name,
                UUID = p.Name,
                TotalTracks = p.Files.Count,
                UnavailableTracks = p.Files.Count(f => !File.Exists(f)),
                PlaylistItemType = p.Name == MusicCollection.Last1000PlaylistName ? PlaylistItemTypes.LastPL : PlaylistItemTypes.UserPL
            }));
        }

        /// <summary>
        /// Shows the playlist's tracks (those matching the filter) in the playlist view.
        /// </summary>
        private void showPlaylist(CurrentPlaylistDataModel dm, string name)
        {
            MoPlaylist playlist = Mo.getPlaylist(name);
            dm.CurrentPlaylistName = playlist == null ? string.Empty : playlist.Name;
            // GroupBy comes before ToDictionary because two tracks may share a path that differs
            // only in case. ToDictionary would throw on such duplicate keys, so the first track of
            // each group is kept instead.
            Dictionary<string, MoTrack> tracks = Mo.getTracks().GroupBy(t => t.FilePath, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            // A name with no playlist shows an empty name and no tracks.
            IEnumerable<string> files = playlist == null ? Enumerable.Empty<string>() : playlist.Files;
            // The filter matches a substring of the artist or the title, ignoring case. For
            // example, "beat" matches the title "Beat It".
            dm.ItemsList = new ObservableCollection<object>(files.Select(f =>
            {
                MoTrack t;
                // For a file missing from the tracks, t stays null. The artist is then null and
                // the title falls back to the file name, so "C:\Music\a b.mp3" shows as "a b".
                tracks.TryGetValue(f, out t);
                MiniPlayerItem item = new MiniPlayerItem() { UVType = UVItemType.File, UUID = f, Artist = t != null ? t.Artist : null,
                                                             Title = t != null ? t.Title : Path.GetFileNameWithoutExtension(f) };
                item.ItemInfo.Path = f;
                return item;
            }).Where(i => filter.Length == 0 || (i.Artist ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0
                                             || (i.Title ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0));
        }

        private static IEnumerable<string> filesOf(IEnumerable<MiniPlayerItem> items)
        {
            // UUID holds the file path (set in showPlaylist), so items map straight to paths.
            return items.Select(i => i.UUID);
        }

        /// <summary>
        /// Plays the tracks selected in the mini player's playlist from the item on.
        /// </summary>
        public bool PlayItem(object item)
        {
            return playFiles(dataModel.MiniplayerPlaylist.SelectedItems, item as MiniPlayerItem);
        }

        public bool getContextMenuItems(CurrentPlaylistDataModel dm, MiniPlayerBaseItem item, MenuItemListViewModel menuItems)
        {
            if (item == null)
                return false;
            // The same three entries are added for any item, each visible and enabled, with the
            // enum name as text.
            foreach (EContextMenuItem action in new[] { EContextMenuItem.Play, EContextMenuItem.RemoveFromPlaylist, EContextMenuItem.PhysicalyRemove })
                menuItems.Add(new MoContextMenuItemViewModel() { MenuItemAction = action, Text = action.ToString(), IsVisible = true, IsEnabled = true });
            return true;
        }

        public void onSelectedContextMenuItem(MenuItemViewModel menuItem)
        {
            MoContextMenuItemViewModel item = menuItem as MoContextMenuItemViewModel;
            CurrentPlaylistDataModel dm = dataModel.MiniplayerPlaylist;
            if (item == null)
                return;
            switch (item.MenuItemAction)
            {
                case EContextMenuItem.Play:
                    // Play starts from the first selected item, or from null when nothing is
                    // selected.
                    PlayItem(dm.SelectedItems.FirstOrDefault()); break;
                case EContextMenuItem.RemoveFromPlaylist:
                    onButtonClicked(dm, MiniPlayerButtons.RemoveFromPlaylist); break;
                case EContextMenuItem.PhysicalyRemove:
                    onButtonClicked(dm, MiniPlayerButtons.Delete); break;
            }
        }

        public void onSetFocusToPlaylist(CurrentPlaylistDataModel dm)
        {
        }

        public void onSelectionChangedInPlaylist(CurrentPlaylistDataModel dm)
        {
            // The list is cleared before refilling, so it mirrors the current selection and never
            // accumulates.
            dm.SelectedUUIDs.Clear();
            dm.SelectedUUIDs.AddRange(filesOf(dm.SelectedItems));
        }

        public void onButtonClicked(CurrentPlaylistDataModel dm, MiniPlayerButtons buttonType)
        {
            // The cases that create a playlist overwrite name, so the refresh at the end shows the
            // new playlist instead of the old one.
            string name = dm.CurrentPlaylistName;
            switch (buttonType)
            {
                case MiniPlayerButtons.Delete:
                    filesOf(dm.SelectedItems).ToList().ForEach(Mo.deleteFile);
                    break;
                case MiniPlayerButtons.RemoveFromPlaylist:
                    Mo.removeFromPlaylist(name, filesOf(dm.SelectedItems).ToList());
                    break;
                case MiniPlayerButtons.NewPlaylist:
                case MiniPlayerButtons.CreatePlaylist:
                    name = freeName(NewPlaylistName);
                    Mo.createPlaylist(name);
                    break;
                case MiniPlayerButtons.ClonePlaylist:
                    // A missing source returns before the refresh, so the views stay as they were.
                    MoPlaylist source = Mo.getPlaylist(name);
                    if (source == null)
                        return;
                    name = freeName(source.Name);
                    Mo.createPlaylist(name);
                    Mo.addToPlaylist(name, source.Files, -1);
                    break;
                case MiniPlayerButtons.DeletePlaylist:
                    Mo.deletePlaylist(name);
                    name = null;
                    break;
                // Buttons not handled here leave the views untouched.
                default:
                    return;
            }
            refreshPlaylists();
            showPlaylist(dm, name);
        }

        private string freeName(string name)
        {
            string free = name;
            // The suffix is always added to the original name, never to an earlier attempt. If
            // "Mix" and "Mix 2" exist, "Mix 3" is returned rather than "Mix 2 2".
            for (int i = 2; Mo.getPlaylist(free) != null; i++)
                free = name + " " + i;
            return free;
        }

        /// <summary>
        /// Reorders the shown playlist's tracks (the user order is the stored one).
        /// </summary>
        public void onSortPlaylist(CurrentPlaylistDataModel dm, PlaylistSort sort)
        {
            dm.CurrentSort = sort;
            // Only the items already shown are sorted, so the current filter still applies.
            // GroupedByArtist sorts exactly like SortByArtist.
            List<MiniPlayerItem> items = dm.ItemsList.OfType<MiniPlayerItem>().ToList();
            switch (sort)
            {
                case PlaylistSort.SortByTrack:
                    items = items.OrderBy(i => i.Title, StringComparer.CurrentCultureIgnoreCase).ToList(); break;
                case PlaylistSort.SortByArtist:
                case PlaylistSort.GroupedByArtist:
                    items = items.OrderBy(i => i.Artist, StringComparer.CurrentCultureIgnoreCase).ToList(); break;
                case PlaylistSort.SortByTimeAsc:
                    // File.GetLastWriteTime does not throw for a missing file. It returns a fixed
                    // date in 1601, so such tracks sort first ascending and last descending.
                    items = items.OrderBy(i => File.GetLastWriteTime(i.UUID)).ToList(); break;
                case PlaylistSort.SortByTimeDesc:
                    items = items.OrderByDescending(i => File.GetLastWriteTime(i.UUID)).ToList(); break;
                default:
                    // Any other sort reloads the playlist in its stored order, reapplying the
                    // filter.
                    showPlaylist(dm, dm.CurrentPlaylistName); return;
            }
            dm.ItemsList = new ObservableCollection<object>(items);
        }

        /// <summary>
        /// Marks every track of a duplicates group but the one kept by the option (best, oldest or
        /// newest recording) as a hidden duplicate.
        /// </summary>
        public void onDuplicatesRecordingDateOption(CurrentPlaylistDataModel dm, DuplicatesRecodingDate duplicatesRecodingDate)
        {
            dm.DuplicatesRecodingDateOption = duplicatesRecodingDate;
            // The first track of each group is marked as kept and the others as not kept. A path
            // that appears in several groups ends with the value from the last group.
            Dictionary<string, bool> kept = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            foreach (List<MoTrack> group in Mo.getDuplicates(duplicatesRecodingDate))
                for (int i = 0; i < group.Count; i++)
                    kept[group[i].FilePath] = i == 0;
            foreach (MiniPlayerItem item in dm.ItemsList.OfType<MiniPlayerItem>())
            {
                bool isKept;
                // For a group [a, b, c], a stays visible, while b and c get HasDuplicates true and
                // are hidden. A path in no group is not flagged and stays visible.
                item.HasDuplicates = kept.TryGetValue(item.UUID, out isKept);
                item.IsDuplicateVisible = !item.HasDuplicates || isKept;
            }
        }

        public void onPlaylistKeyAction(PlaylistKeyAction key, CurrentPlaylistDataModel dm)
        {
            // The Delete key only removes entries from the playlist; QuickDelete acts like the
            // Delete button on the selected files.
            if (key == PlaylistKeyAction.Delete)
                onButtonClicked(dm, MiniPlayerButtons.RemoveFromPlaylist);
            else if (key == PlaylistKeyAction.QuickDelete)
                onButtonClicked(dm, MiniPlayerButtons.Delete);
        }

        public void onFilterTextChangedForPlaylist(CurrentPlaylistDataModel dm, string text)
        {
            // Null counts as empty, and spaces around the text are ignored.
            filter = (text ?? string.Empty).Trim();
            showPlaylist(dm, dm.CurrentPlaylistName);
        }

        public string[] getDraggedRealFilesFromPlaylist(CurrentPlaylistDataModel dm, MiniPlayerItem draggedItem)
        {
            List<MiniPlayerItem> selected = dm.SelectedItems;
            // Dragging with nothing selected drags just the item under the pointer.
            return filesOf(selected.Count > 0 ? selected : new List<MiniPlayerItem>() { draggedItem }).ToArray();
        }

        public string[] getDraggedMOPFilesFromPlaylist(CurrentPlaylistDataModel dm, MiniPlayerItem draggedItem)
        {
            return getDraggedRealFilesFromPlaylist(dm, draggedItem);
        }

        /// <summary>
        /// Dropped files join the collection and are inserted into the shown playlist by their paths there.
        /// </summary>
        public void onFilesDropOnPlaylist(CurrentPlaylistDataModel dm, string[] filePaths, int targetIdx)
        {
            // targetIdx is handed to addToPlaylist as the position for the dropped files.
            Mo.addToPlaylist(dm.CurrentPlaylistName, organizer.addFiles(filePaths), targetIdx);
            refreshPlaylists();
            showPlaylist(dm, dm.CurrentPlaylistName);
        }

        public void onSearchLinksDropOnPlaylist(CurrentPlaylistDataModel dm, byte[] memdata, int targetIdx)
        {
        }

        public bool initEditableDataModel(CurrentPlaylistDataModel dm, MiniPlayerBaseItem item, List<MiniPlayerItem> childItems)
        {
            // Returning false means no item is ever edited in place here.
            return false;
        }

        public bool isDropOnPlaylistEnabled(PlaylistsDataModel dm, int targetIdx)
        {
            // The drop target must be an existing row of the playlists list.
            return targetIdx >= 0 && targetIdx < dm.PlaylistsList.Count;
        }

        public void onFilesDropOnPlaylist(PlaylistsDataModel dm, string[] filePaths, int targetIdx)
        {
            if (!isDropOnPlaylistEnabled(dm, targetIdx))
                return;
            // This passes -1 as the position, the same value that ClonePlaylist uses.
            Mo.addToPlaylist(((PlaylistItem)dm.PlaylistsList[targetIdx]).PlaylistName, organizer.addFiles(filePaths), -1);
            refreshPlaylists();
        }

        public void onSearchLinksDropOnPlaylist(PlaylistsDataModel dm, byte[] memdata, int targetIdx)
        {
        }

        /// <summary>
        /// Takes the name edited in place; a taken or empty name keeps the old one.
        /// </summary>
        public void onRenamePlaylist(PlaylistItem item, bool ask)
        {
            // An empty edited name skips the rename. The refresh still runs, so the row shows the
            // stored name again.
            if (!string.IsNullOrEmpty(item.EditedPlaylistName))
                Mo.renamePlaylist(item.PlaylistName, item.EditedPlaylistName);
            refreshPlaylists();
        }

        public void onDeletePlaylist(PlaylistItem item)
        {
            onDeletePlaylists(new List<PlaylistItem>() { item });
        }

        public void onDeletePlaylists(List<PlaylistItem> items)
        {
            // All the playlists are deleted first, then the list is refreshed once.
            items.ForEach(i => Mo.deletePlaylist(i.PlaylistName));
            refreshPlaylists();
        }

        public void onHideDuplicatesChanged()
        {
            // The stored option is applied again, but only to the mini player view, not to the
            // tab.
            onDuplicatesRecordingDateOption(dataModel.MiniplayerPlaylist, dataModel.MiniplayerPlaylist.DuplicatesRecodingDateOption);
        }

        public string[] copySelectedMOPFilesFromPlaylist(CurrentPlaylistDataModel dm)
        {
            return filesOf(dm.SelectedItems).ToArray();
        }

        public void pasteMOPFilesOnPlaylist(CurrentPlaylistDataModel dm, string[] filePaths)
        {
            // Pasted files go in at the first selected position.
            onFilesDropOnPlaylist(dm, filePaths, dm.FirstSelectedPosition);
        }

        public void openPlaylistView()
        {
            organizer.setTab(ManagedInterfaces.ETabButtonsSelection.MyPlaylist);
        }

        /// <summary>
        /// Files dropped on the export button go to the second device.
        /// </summary>
        public void onFilesDropOnExportButton(string[] filePaths)
        {
            organizer.Drop_SecondDeviceActivated(filePaths, true);
        }

        public bool onSelectedPlaylistChangedInMiniplay(PlaylistItem item)
        {
            if (item == null)
                return false;
            showPlaylist(dataModel.MiniplayerPlaylist, item.PlaylistName);
            return true;
        }

        public void setMPFilter(string filter)
        {
            onFilterTextChangedForPlaylist(dataModel.MiniplayerPlaylist, filter);
        }

        public void onTabPlaylistsActivated(bool bActive)
        {
            // The list is rebuilt only when the tab becomes active, not when it is left.
            if (bActive)
                refreshPlaylists();
        }

        public void onSelectedPlaylistChangedInPlaylistsTab(List<PlaylistItem> items)
        {
            // With several playlists selected, only the first is shown in the tab's view.
            if (items != null && items.Count > 0)
                showPlaylist(dataModel.TabPlaylist, items[0].PlaylistName);
        }

        public void onSetFocusToTabPlaylistPlaylistControl()
        {
        }
    }
}
