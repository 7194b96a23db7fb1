/*
 * Builds the organizer tab's view model from the music collection and answers the tab's UI events.
 * refresh rebuilds every list from scratch: genres, artists, albums, the filtered files, the
 * second device's files and the duplicates. Most actions that change files end with it.
 * focusedView, set by onViewGotFocus, decides whose selection the buttons, context menu, covers
 * and play act on. An in-place tag edit runs from initEditableDataModel to inplaceSaveTags, which
 * the organizer's FinishTagsEdit callback or the SaveTag key also reach. Movie tags, audio cutting
 * and several other members return empty or false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GlobalPlayer;
using ManagedInterfaces;
using MOP;
using NewArtistBrowser;

namespace MOPComponent
{
    /// <summary>
    /// The organizer tab over the music collection: genres, artists, albums and files views built
    /// from it, the second device's files, the filter text, context menu, drops, duplicates, covers,
    /// tags from the server and in-place tag edits. The visual artist browser has no source here
    /// and stays empty.
    /// </summary>
    public class MoTabBusinessLogic : MopBusinessLogicBase, IMoTabBusinessLogic
    {
        private readonly MoConfig config;
        /// <summary>
        /// Null until getViewModel first runs; every method reaches the model through getViewModel
        /// so it exists.
        /// </summary>
        private MoTabViewModel viewModel;
        /// <summary>
        /// Filled by setGlobalPlayerPlayList, one playlist per view; onViewGotFocus copies the
        /// focused view's playlist into currentPlaylist.
        /// </summary>
        private readonly Dictionary<MoView, PlayList> playlists = new Dictionary<MoView, PlayList>();
        /// <summary>
        /// Stays null until a view with a registered playlist gets focus.
        /// </summary>
        private PlayList currentPlaylist;
        private MoView focusedView = MoView.AllFiles;
        /// <summary>
        /// Non-null only while an in-place edit is open, between initEditableDataModel and
        /// inplaceSaveTags.
        /// </summary>
        private UVItemViewModel editedItem;

        public MoTabBusinessLogic(MusicOrganizerManaged organizer, MoConfig config)
            : base(organizer)
        {
            this.config = config;
            // With no edit open the callback does nothing, so a second finish after
            // inplaceSaveTags has cleared editedItem is harmless.
            organizer.FinishTagsEdit = save => { if (editedItem != null) inplaceSaveTags(editedItem, save); };
            organizer.SelectInCollection = (artist, album, track) => selectInViews(artist, album, track);
        }

        /// <summary>
        /// The view model is made on first use and filled from the collection.
        /// </summary>
        public MoTabViewModel getViewModel()
        {
            if (viewModel == null)
            {
                // The field is assigned before refresh runs, because refresh calls getViewModel.
                // Without that, each call would build a new model and recurse without end.
                viewModel = new MoTabViewModel();
                viewModel.setCopyProgressViewModel(organizer.Copy.Progress);
                // The first device is labelled with the computer's name; the second device's model
                // comes from the organizer.
                viewModel.setDevicesViewModels(new MoDeviceViewModel() { Text = Environment.MachineName }, organizer.SecondDevice);
                refresh();
            }
            return viewModel;
        }

        public IMoConfig getMoConfig()
        {
            return config;
        }

        /// <summary>
        /// Fills the views from the collection; the files view shows the tracks matching the filter
        /// text (artist, album or title as the filter type says).
        /// </summary>
        public void refresh()
        {
            MoTabViewModel vm = getViewModel();
            // Read once and reused for the albums, the files view and the file count.
            List<MoTrack> tracks = Mo.getTracks();
            fill(vm.GenresViewData, Mo.getGenres().Select(g => new UVItemViewModel() { UVType = UVItemType.Genre, UUID = g, Genre = g, Text = g }));
            // Each artist's own file count costs one findTracks query.
            fill(vm.ArtistsViewData, Mo.getArtists().Select(a => new UVItemViewModel() { UVType = UVItemType.Artist, UUID = a, Artist = a, Text = a,
                                                                                          OwnFilesCount = Mo.findTracks(a, null).Count }));
            // Albums without a name are skipped. Names differing only in case become one item with
            // the first spelling met: "Abbey Road" then "abbey road" gives one item, "Abbey Road".
            fill(vm.AlbumsViewData, tracks.Where(t => !string.IsNullOrEmpty(t.Album)).Select(t => t.Album).Distinct(StringComparer.CurrentCultureIgnoreCase)
                                          .Select(a => new UVItemViewModel() { UVType = UVItemType.Album, UUID = a, Album = a, Text = a }));
            // A null filter becomes empty, and matches lets every track through.
            string filter = (vm.Filters.FilterText ?? string.Empty).Trim();
            fill(vm.AllFilesViewData, tracks.Where(t => matches(t, filter)).Select(toItem));
            // While the second device is hidden its view is emptied, not left as it was.
            fill(vm.ForeignFilesViewData, vm.UIState.IsVisibleSecondDevice ? organizer.getSecondDeviceTracks().Select(toItem) : Enumerable.Empty<UVItemViewModel>());
            // Each duplicate group is flattened into consecutive items. Each item carries the
            // group size as text, and only the group's first track is visible: a group of 3 gives
            // three items marked "3", the first one visible.
            fill(vm.DuplicateFilesViewData, Mo.getDuplicates(DuplicatesRecodingDate.RecordingDateBest).SelectMany(g => g.Select((t, i) =>
            {
                UVItemViewModel item = toItem(t);
                item.HasDuplicates = true;
                item.DuplicatesCount = g.Count.ToString();
                item.IsDuplicateVisible = i == 0;
                return item;
            })));
            // Counts every collection track, not only those the filter leaves in the files view.
            vm.InfoFilesStatus = string.Format("{0} files", tracks.Count);
        }

        /// <summary>
        /// Set by onFilterTextTypeChanged; the default searches artist, album and title together.
        /// </summary>
        private EFilterTextType filterTextType = EFilterTextType.FilterDefault;

        private bool matches(MoTrack t, string filter)
        {
            if (filter.Length == 0)
                return true;
            // Case-insensitive substring test in the current culture, with a null field treated as
            // empty. The filter "bea" matches the artist "The Beatles" under the default or
            // artist-only type, but not under track-only unless the title holds it.
            Func<string, bool> has = s => (s ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
            switch (filterTextType)
            {
                case EFilterTextType.FilterArtistOnly: return has(t.Artist);
                case EFilterTextType.FilterAlbumOnly: return has(t.Album);
                case EFilterTextType.FilterTrackOnly: return has(t.Title);
                default: return has(t.Artist) || has(t.Album) || has(t.Title);
            }
        }

        /// <summary>
        /// A new list is built and assigned, so the view's whole item set is replaced in one step.
        /// </summary>
        private static void fill(UVListViewModel view, IEnumerable<UVItemViewModel> items)
        {
            UVItemListViewModel list = new UVItemListViewModel();
            foreach (UVItemViewModel item in items)
                list.add(item);
            view.Items = list;
        }

        private static UVItemViewModel toItem(MoTrack t)
        {
            // The file path is the item's UUID, which filesOf, duplicates and tag saving use to
            // find the file again.
            UVItemViewModel item = new UVItemViewModel() { UVType = UVItemType.File, UUID = t.FilePath, Artist = t.Artist, Title = t.Title, Album = t.Album, Genre = t.Genre,
                                                           Text = t.Title, Type = t.HasVideo ? ItemTypes.VideoMusicFile : ItemTypes.AudioMusicFile };
            item.ItemInfo.Path = t.FilePath;
            item.ItemInfo.FileName = Path.GetFileName(t.FilePath);
            item.ItemInfo.Artist = t.Artist;
            item.ItemInfo.Title = t.Title;
            item.ItemInfo.Album = t.Album;
            item.ItemInfo.Genre = t.Genre;
            item.ItemInfo.Bitrate = t.Bitrate.ToString();
            // Shown as minutes and seconds: 245 seconds gives "4:05".
            item.ItemInfo.SongDuration = TimeSpan.FromSeconds(t.DurationSeconds).ToString(@"m\:ss");
            return item;
        }

        private UVListViewModel view(MoView viewType)
        {
            MoTabViewModel vm = getViewModel();
            switch (viewType)
            {
                case MoView.Genres: return vm.GenresViewData;
                case MoView.Artists: return vm.ArtistsViewData;
                case MoView.Albums: return vm.AlbumsViewData;
                case MoView.DuplicateFiles: return vm.DuplicateFilesViewData;
                case MoView.ForeignFiles: return vm.ForeignFilesViewData;
                // Any view type not listed here, AllFiles included, maps to the files view.
                default: return vm.AllFilesViewData;
            }
        }

        private static IEnumerable<string> filesOf(IEnumerable items)
        {
            // Keeps only file items and returns their paths; genre, artist and album items and
            // objects of other types are dropped.
            return items.OfType<UVItemViewModel>().Where(i => i.UVType == UVItemType.File).Select(i => i.UUID);
        }

        private void selectInViews(string artist, string album, string track)
        {
            MoTabViewModel vm = getViewModel();
            // The narrowest value given wins: a track, else an album, else the artist. With artist
            // "X", album "Y" and no track, the filter becomes "Y" and is matched under the current
            // filter type.
            vm.Filters.FilterText = string.IsNullOrEmpty(track) ? (string.IsNullOrEmpty(album) ? artist : album) : track;
            refresh();
        }

        /// <summary>
        /// Plays the files selected in the focused view from the item on (files of the collection
        /// still on disk).
        /// </summary>
        public bool PlayItem(object item)
        {
            // An item that is not a UVItemViewModel reaches playFiles as null.
            return playFiles(view(focusedView).SelectedItems.OfType<UVItemViewModel>(), item as UVItemViewModel);
        }

        /// <summary>
        /// With the second device shown, its files are listed in the foreign files view.
        /// </summary>
        public void showDevices(ShowDevices showDevices)
        {
            // The first device stays visible unless only the second is asked for, and the second
            // unless only the first is. Any other value shows both.
            getViewModel().UIState.setVisibleDevices(showDevices != ShowDevices.SecondDeviceOnly, showDevices != ShowDevices.FirstDeviceOnly);
            refresh();
        }

        public void setFileViewsType(ViewDisplayType displayType)
        {
            getViewModel().AllFilesViewData.DisplayType = displayType;
        }

        /// <summary>
        /// Twitter mode has no effect here.
        /// </summary>
        public void setTwitterMode(bool twitterMode)
        {
        }

        /// <summary>
        /// Delete removes the selected files from disk and collection once the user agrees; Append adds them to the
        /// playlist the mini player shows; Export copies them to the second device and Import
        /// copies the selected device files into the collection.
        /// </summary>
        public void onButtonClicked(MoTabButtons buttonType, EActionFrom from)
        {
            // Read before the switch, so every button acts on the focused view's selected file
            // paths. Items other than files are dropped.
            List<string> selected = filesOf(view(focusedView).SelectedItems).ToList();
            switch (buttonType)
            {
                case MoTabButtons.Delete:
                    // The views are rebuilt only when the organizer reports the deletion done.
                    if (organizer.deleteFiles(selected))
                        refresh();
                    break;
                case MoTabButtons.AppendToMPPlaylist:
                    // Appends to whichever playlist the mini player shows at this moment.
                    organizer.appendToPlaylist(MoTabHolder.MiniPlayerBusinessLogic.getDataModel().MiniplayerPlaylist.CurrentPlaylistName, selected);
                    break;
                case MoTabButtons.Export:
                case MoTabButtons.Import:
                    // Export and Import pass the same selection; the flag is true only for Export.
                    organizer.Drop_SecondDeviceActivated(selected.ToArray(), buttonType == MoTabButtons.Export);
                    break;
            }
        }

        public void onFilterTextTypeChanged(EFilterTextType filterTextType)
        {
            // Stored before refresh, because matches reads the field.
            this.filterTextType = filterTextType;
            refresh();
        }

        public void onFilterTextChanged()
        {
            refresh();
        }

        public void onDisplayOptionsChanged()
        {
            refresh();
        }

        public void onCheckItems(ECheckItemsType checkItemsType)
        {
            // Acts on the focused view's items. CheckOwn checks everything and CheckForeign
            // unchecks everything; the selected variants change only selected items and leave the
            // rest as they were.
            UVListViewModel files = view(focusedView);
            foreach (UVItemViewModel item in files.Items)
            {
                bool selected = files.SelectedItems.Contains(item);
                switch (checkItemsType)
                {
                    case ECheckItemsType.CheckAll:
                    case ECheckItemsType.CheckOwn:
                        item.IsChecked = true; break;
                    case ECheckItemsType.UncheckAll:
                    case ECheckItemsType.CheckForeign:
                        item.IsChecked = false; break;
                    case ECheckItemsType.CheckSelected:
                        if (selected) item.IsChecked = true; break;
                    case ECheckItemsType.UncheckSelected:
                        if (selected) item.IsChecked = false; break;
                }
            }
        }

        public void setGlobalPlayerPlayList(MoView viewType, ViewDisplayType displayType, PlayList viewGui)
        {
            // A later call for the same view replaces its playlist; the display type is not kept.
            playlists[viewType] = viewGui;
        }

        public PlayList getCurrentGlobalPlayerPlaylist()
        {
            return currentPlaylist;
        }

        public void setViewGui(MoView viewType, IMoViewGui viewGui, ViewDisplayType displayType)
        {
            // Only the display type is applied; the view GUI object is not stored.
            view(viewType).DisplayType = displayType;
        }

        /// <summary>
        /// Selecting a genre, artist or album filters the files view by it.
        /// </summary>
        public void onViewSelectedItemChanged(MoView viewType)
        {
            UVItemViewModel selected = view(viewType).SelectedItems.OfType<UVItemViewModel>().FirstOrDefault();
            // Choosing in a file view does nothing, and so does a view with nothing selected.
            if (selected == null || viewType == MoView.AllFiles || viewType == MoView.DuplicateFiles || viewType == MoView.ForeignFiles)
                return;
            MoTabViewModel vm = getViewModel();
            // The files view is replaced with the chosen genre's, artist's or album's tracks,
            // ignoring the filter text. The next refresh brings the filtered list back.
            fill(vm.AllFilesViewData, Mo.getTracks().Where(t => viewType == MoView.Genres ? same(t.Genre, selected.UUID)
                                                               : viewType == MoView.Artists ? same(t.Artist, selected.UUID)
                                                               : same(t.Album, selected.UUID)).Select(toItem));
        }

        private static bool same(string a, string b)
        {
            // Trimmed and case-insensitive, with null equal to empty: " Rock" equals "rock".
            return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.CurrentCultureIgnoreCase);
        }

        public void onViewItemCheckChanged(UVItemViewModel uvm)
        {
        }

        public void onViewGotFocus(MoView viewType)
        {
            focusedView = viewType;
            PlayList playlist;
            // A view without a registered playlist leaves the previous current playlist in place.
            if (playlists.TryGetValue(viewType, out playlist))
                currentPlaylist = playlist;
        }

        public bool getContextMenuItems(MoView viewType, UVItemViewModel targetItem, MenuItemListViewModel menuItems)
        {
            // Only file items get a menu; false tells the caller there is none.
            if (targetItem == null || targetItem.UVType != UVItemType.File)
                return false;
            // Six entries, each enabled and titled with its enum name. The last one is movie tags
            // for a video file and music tags otherwise.
            foreach (EContextMenuItem action in new[] { EContextMenuItem.Play, EContextMenuItem.AppendSelToPlaylist, EContextMenuItem.OpenFolder,
                                                        EContextMenuItem.PhysicalyRemove, EContextMenuItem.Refresh,
                                                        targetItem.Type == ItemTypes.VideoMusicFile ? EContextMenuItem.MovieTagsFromInternet : EContextMenuItem.TagsFromInternet })
                menuItems.Add(new MoContextMenuItemViewModel() { MenuItemAction = action, Text = action.ToString(), IsVisible = true, IsEnabled = true });
            return true;
        }

        public void onSelectedContextMenuItem(MenuItemViewModel menuItem)
        {
            MoContextMenuItemViewModel item = menuItem as MoContextMenuItemViewModel;
            if (item == null)
                return;
            // The first selected item of the focused view, which may be null. Play passes it on as
            // is, and OpenFolder skips when it is null.
            UVItemViewModel selected = view(focusedView).SelectedItems.OfType<UVItemViewModel>().FirstOrDefault();
            switch (item.MenuItemAction)
            {
                case EContextMenuItem.Play:
                    PlayItem(selected); break;
                case EContextMenuItem.AppendSelToPlaylist:
                    onButtonClicked(MoTabButtons.AppendToMPPlaylist, EActionFrom.FromMo); break;
                case EContextMenuItem.OpenFolder:
                    if (selected != null) showFileInFolder(selected); break;
                case EContextMenuItem.PhysicalyRemove:
                    onButtonClicked(MoTabButtons.Delete, EActionFrom.FromMo); break;
                case EContextMenuItem.Refresh:
                    // Rescans the collection first, so the rebuilt views show what is on disk.
                    Mo.scan(); refresh(); break;
                case EContextMenuItem.TagsFromInternet:
                    // Music tags run for every selected file, movie tags only for the first
                    // selected item.
                    organizer.autotag(filesOf(view(focusedView).SelectedItems)); refresh(); break;
                case EContextMenuItem.MovieTagsFromInternet:
                    autotagMovie(selected); refresh(); break;
            }
        }

        public string[] getDraggedRealFiles(MoView viewType)
        {
            return filesOf(view(viewType).SelectedItems).ToArray();
        }

        public string[] getDraggedMOPFiles(MoView viewType)
        {
            // Returns the same paths as getDraggedRealFiles.
            return getDraggedRealFiles(viewType);
        }

        public void onDropFilesOnView(MoView viewType, string[] files, UVItemViewModel targetItem, EActionFrom from)
        {
            // Every dropped file is added to the collection, whatever view, target item or source
            // it came from.
            organizer.addFiles(files);
            refresh();
        }

        public bool onKeyAction(KeyAction action)
        {
            switch (action)
            {
                case KeyAction.Delete:
                case KeyAction.QuickDelete:
                    onButtonClicked(MoTabButtons.Delete, EActionFrom.FromMo);
                    return true;
                case KeyAction.AppendToPlaylist:
                    onButtonClicked(MoTabButtons.AppendToMPPlaylist, EActionFrom.FromMo);
                    return true;
                case KeyAction.SaveTag:
                    // SaveTag reports the key handled even when no edit is open.
                    if (editedItem != null)
                        inplaceSaveTags(editedItem, true);
                    return true;
                case KeyAction.RefreshFirstDevice:
                    Mo.scan();
                    refresh();
                    return true;
            }
            // Keys not listed are left to the caller.
            return false;
        }

        /// <summary>
        /// Compares by the column's text; vSortOrder below 0 turns the order round.
        /// </summary>
        public int compareItems(UVItemViewModel itemVM1, UVItemViewModel itemVM2, MoColumn sortColumn, int vSortOrder)
        {
            Func<UVItemViewModel, string> key;
            switch (sortColumn)
            {
                case MoColumn.Artist: key = i => i.Artist; break;
                case MoColumn.Album: key = i => i.Album; break;
                case MoColumn.Genre: key = i => i.Genre; break;
                case MoColumn.Path: key = i => i.ItemInfo.Path; break;
                case MoColumn.FileName: key = i => i.ItemInfo.FileName; break;
                // Any other column sorts by title, or by the item's text when the title is null.
                // string.Compare puts null before any text.
                default: key = i => i.Title ?? i.Text; break;
            }
            int result = string.Compare(key(itemVM1), key(itemVM2), StringComparison.CurrentCultureIgnoreCase);
            // With "A" and "B", Compare gives a negative result; a vSortOrder of -1 turns it
            // positive, so "B" comes first.
            return vSortOrder < 0 ? -result : result;
        }

        /// <summary>
        /// The covers of the first selected file; false when no file is selected.
        /// </summary>
        public bool getCoversData(CoversViewModel coversData)
        {
            string file = filesOf(view(focusedView).SelectedItems).FirstOrDefault();
            if (file == null)
                return false;
            organizer.getCovers(file, coversData);
            return true;
        }

        /// <summary>
        /// The image becomes the cover of every selected file.
        /// </summary>
        public void setCover(string cover)
        {
            // The selection is copied first, so setting covers cannot change the list being
            // walked.
            foreach (string file in filesOf(view(focusedView).SelectedItems).ToList())
                Mo.setCover(file, cover);
        }

        /// <summary>
        /// The dialog lists the item's duplicates (same artist and title), the best one visible.
        /// </summary>
        public bool startManagingDuplicates(UVItemViewModel itemVM, MoDuplicatesDialogViewModel viewModel)
        {
            // Finds the group holding the item's path, compared case-insensitively. An item in no
            // group gives false and the dialog is not filled.
            List<MoTrack> group = Mo.getDuplicates(DuplicatesRecodingDate.RecordingDateBest)
                                    .FirstOrDefault(g => g.Any(t => string.Equals(t.FilePath, itemVM.UUID, StringComparison.OrdinalIgnoreCase)));
            if (group == null)
                return false;
            viewModel.reset();
            viewModel.ItemVM = itemVM;
            viewModel.DuplicateFilesViewData = new UVListViewModel(MoView.DuplicateFiles, getViewModel().UIState);
            // The group's first track starts visible, as in the duplicates view.
            fill(viewModel.DuplicateFilesViewData, group.Select((t, i) => { UVItemViewModel item = toItem(t); item.IsDuplicateVisible = i == 0; return item; }));
            // The dialog starts from the stored finish action, DeleteInvisible when none was
            // saved.
            viewModel.FinishAction = config.getDuplicatesFinishAction();
            return true;
        }

        public bool hasSelAudioCutterDuplicate(IList selectedItems, out bool canCut)
        {
            canCut = false;
            // Audio cutting is not offered: no selection counts and canCut stays false.
            return false;
        }

        public bool cutDuplicate(UVItemViewModel itemVM, MoDuplicatesDialogViewModel viewModel, IntPtr handleWnd)
        {
            return false;
        }

        /// <summary>
        /// Applying deletes the files marked deleted, and with DeleteInvisible also the hidden ones.
        /// </summary>
        public void finishManagingDuplicates(bool applyChanges, MoDuplicatesDialogViewModel viewModel)
        {
            if (applyChanges && viewModel.DuplicateFilesViewData != null)
            {
                // The chosen action is saved, so the next dialog starts from it.
                config.setDuplicatesFinishAction(viewModel.FinishAction);
                foreach (UVItemViewModel item in viewModel.DuplicateFilesViewData.Items.ToList())
                {
                    // With DeleteInvisible, a group of 3 where nobody changed the marks loses its
                    // second and third files: all that are not visible.
                    if (item.IsDuplicateDeleted || (viewModel.FinishAction == DuplicatesAction.DeleteInvisible && !item.IsDuplicateVisible))
                        Mo.deleteFile(item.UUID);
                }
                refresh();
            }
            // Cancelling only resets the dialog model; nothing is deleted and the views are not
            // rebuilt.
            viewModel.reset();
        }

        public void showFileInFolder(UVItemViewModel itemVM)
        {
            // Opens Explorer with the file selected; the path is quoted so spaces survive.
            Process.Start("explorer.exe", "/select,\"" + itemVM.UUID + "\"");
        }

        public void vabInitialize(MoArtistDataProvider moArtistsDataProvider, IMoVabGUI moVabGUI, ArtistErrorState artistErrorState)
        {
        }

        public void vabNotifyCollectionChangedOrRescanned(string firstCollId, string secondCollId)
        {
            // A changed or rescanned collection rebuilds all views.
            refresh();
        }

        public void vabNotifyCollectionEjected(string firstCollId, string secondCollId)
        {
        }

        public void vabNotifyArtistChanged(string artist)
        {
        }

        public void vabNotifyArtistNewFile(string artist, bool bOwnColl)
        {
        }

        public void vabNotifyArtistDeletedFiles(Dictionary<string, ArtistDisplayData> dic)
        {
        }

        public void vabOpen()
        {
        }

        public void vabClose()
        {
        }

        public void vabOpen(bool open)
        {
        }

        public void vabUpdateOpenState()
        {
        }

        public void vabMusicTabSelectArtist(string artist)
        {
            // The artist is shown through the filter text, like a selection from the player.
            selectInViews(artist, null, null);
        }

        public UVItemViewModel getVabSelectedArtistItem(string artist)
        {
            // Matched like genre selection, trimmed and case-insensitive; null when no artist item
            // matches.
            return getViewModel().ArtistsViewData.Items.FirstOrDefault(i => same(i.UUID, artist));
        }

        public void showStationInItemDisplay(string radioStreamID)
        {
        }

        public void setStationAsFavorite(string radioStreamID)
        {
        }

        public void setGUIActionUpdateMOGroupInfo(Action<EGroupTabMoDeviceIcon, string> action)
        {
            // Shows the computer icon while the second device is ejected. A null action is
            // skipped.
            if (action != null)
                action(organizer.SecondDeviceIsEjected() ? EGroupTabMoDeviceIcon.Computer : EGroupTabMoDeviceIcon.SecondDevice, Environment.MachineName);
        }

        /// <summary>
        /// Leaving the duplicates mode shows all files again.
        /// </summary>
        public void endCleanDuplicatesMode()
        {
            refresh();
        }

        public bool initEditableDataModel(UVItemViewModel itemVM)
        {
            // Only file items can be edited. Opening an edit marks the organizer's TagsEditPending
            // until inplaceSaveTags clears it.
            if (itemVM == null || itemVM.UVType != UVItemType.File)
                return false;
            editedItem = itemVM;
            organizer.TagsEditPending = true;
            return true;
        }

        /// <summary>
        /// Writes the edited artist and title into the file; dropping the edit reads them back.
        /// </summary>
        public void inplaceSaveTags(UVItemViewModel itemVM, bool save)
        {
            if (save)
                Mo.saveTags(itemVM.UUID, itemVM.Artist, itemVM.Title);
            // Reading the track back shows, after a save, what the collection now holds, and after
            // a dropped edit puts the old values back. An item whose path is no longer found keeps
            // the edited text.
            MoTrack track = Mo.getTracks().FirstOrDefault(t => string.Equals(t.FilePath, itemVM.UUID, StringComparison.OrdinalIgnoreCase));
            if (track != null)
            {
                itemVM.Artist = track.Artist;
                itemVM.Title = track.Title;
            }
            editedItem = null;
            organizer.TagsEditPending = false;
        }

        public TagsListViewModel getMovieTags(MovieAutotaggingSearchInput searchInput)
        {
            // Movie tag searches always return an empty list.
            return new TagsListViewModel();
        }

        public bool getFullMovieTags(TagsViewModel tags)
        {
            // Full movie tags are never available.
            return false;
        }

        public void editMovieTags(IntPtr nativeTarget, TagsViewModel tags)
        {
        }
    }
}
