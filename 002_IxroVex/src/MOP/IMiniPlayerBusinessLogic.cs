/*
 * Contracts between the mini player's playlist views and the logic behind them.
 * IMiniPlayerBusinessLogic adds mini-player callbacks to the shared IMopBusinessLogic and
 * ICustomLivePlayer contracts: views report focus, selection, buttons, key actions, sorting,
 * filter text, drags, drops and pastes, and pass along the data model they act on.
 * IMiniPlayerGUIList goes the other way, letting the logic redraw, select, scroll and start or
 * pause playback in the list control.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace MOP
{
    /// <summary>
    /// Interface which is implemented by the business logic of the mini player.
    /// </summary>
    public interface IMiniPlayerBusinessLogic : IMopBusinessLogic, GlobalPlayer.ICustomLivePlayer
    {
        MiniPlayerDataModel getDataModel();

        /// <summary>
        /// Fills the supplied menuItems for the item and returns a bool; the entry the user picks
        /// comes back through onSelectedContextMenuItem.
        /// </summary>
        bool getContextMenuItems(CurrentPlaylistDataModel dm, MiniPlayerBaseItem item, MenuItemListViewModel menuItems);
        void onSelectedContextMenuItem(MenuItemViewModel menuItem);

        void onSetFocusToPlaylist(CurrentPlaylistDataModel dm);

        void onSelectionChangedInPlaylist(CurrentPlaylistDataModel dm);
        
        void onButtonClicked(CurrentPlaylistDataModel dm, MiniPlayerButtons buttonType);

        void onSortPlaylist(CurrentPlaylistDataModel dm, PlaylistSort sort);

        void onDuplicatesRecordingDateOption(CurrentPlaylistDataModel dm, DuplicatesRecodingDate duplicatesRecodingDate);

        void onPlaylistKeyAction(PlaylistKeyAction key, CurrentPlaylistDataModel dm);

        void onFilterTextChangedForPlaylist(CurrentPlaylistDataModel dm, string text);

        /// <summary>
        /// Both drag getters return paths as string arrays for the dragged item; they differ in
        /// giving real or MOP files, the same split used by the copy and paste pair below.
        /// </summary>
        string[] getDraggedRealFilesFromPlaylist(CurrentPlaylistDataModel dm, MiniPlayerItem draggedItem);
        string[] getDraggedMOPFilesFromPlaylist(CurrentPlaylistDataModel dm, MiniPlayerItem draggedItem);

        /// <summary>
        /// The drop handlers are overloaded on CurrentPlaylistDataModel and PlaylistsDataModel, so
        /// the one that runs depends on the static type of dm; targetIdx gives the drop position.
        /// </summary>
        void onFilesDropOnPlaylist(CurrentPlaylistDataModel dm, string[] filePaths, int targetIdx);
        void onSearchLinksDropOnPlaylist(CurrentPlaylistDataModel dm, byte[] memdata, int targetIdx);

        bool initEditableDataModel(CurrentPlaylistDataModel dm, MiniPlayerBaseItem item, List<MiniPlayerItem> childItems);

        bool isDropOnPlaylistEnabled(PlaylistsDataModel dm, int targetIdx);
        void onFilesDropOnPlaylist(PlaylistsDataModel dm, string[] filePaths, int targetIdx);
        void onSearchLinksDropOnPlaylist(PlaylistsDataModel dm, byte[] memdata, int targetIdx);

        void onRenamePlaylist(PlaylistItem item, bool ask);
        void onDeletePlaylist(PlaylistItem item);
        void onDeletePlaylists(List<PlaylistItem> items);
        void onHideDuplicatesChanged();

        string[] copySelectedMOPFilesFromPlaylist(CurrentPlaylistDataModel dm);
        void pasteMOPFilesOnPlaylist(CurrentPlaylistDataModel dm, string[] filePaths);

        void openPlaylistView();

        void onFilesDropOnExportButton(string[] filePaths);

        bool onSelectedPlaylistChangedInMiniplay(PlaylistItem item);

        void setMPFilter(string filter);

        void onTabPlaylistsActivated(bool bActive);
        void onSelectedPlaylistChangedInPlaylistsTab(List<PlaylistItem> items);    // first selected item is the active one
        void onSetFocusToTabPlaylistPlaylistControl();
    }

    public interface IMiniPlayerGUIList
    {
        void RedrawWindow();

        void SelectItem(int index, bool select);
        void SelectItems(List<object> items, bool select);
        void EnsureItemIsVisible(int index);
        void EnsureItemIsFocused(int index);

        void PlaySelected();
        void PauseSelected();

        /// <summary>
        /// Returns a bool and reports the item index and pause state through out parameters, which
        /// the language requires to be assigned on every normal return, including a false one.
        /// </summary>
        bool IsPlayingItem(out int index, out bool paused);

        int GetFirstVisibleItem();
        void SetFirstVisibleItem(int index);
        int GetLastVisibleItem();
    }
}
