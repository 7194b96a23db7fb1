/*
 * Holds the playlist state a WPF view binds to: the list of all playlists, the playlists selected
 * in the playlists tab, the one selected in the miniplayer, and a status text. Setting either
 * selection walks every PlaylistItem in PlaylistsList and sets its IsSelectedInTabPL or
 * IsSelectedInMP flag, true only for the matching item, so the tab and miniplayer highlights are
 * kept separately. Property setters raise change notifications by property name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ManagedInterfaces;



namespace MOP
{
    public class PlaylistsDataModel : BindableObject
    {
        /// <summary>
        /// Only the first element drives highlighting; null and an empty list both mean no
        /// selection.
        /// </summary>
        private List<PlaylistItem> playlistTabSelectedPlaylists = null;              // list of selected playlists, null or empty if none selected
        private ObservableCollection<object> playlistsList = new ObservableCollection<object>();    // list of all Playlists/Favorites/Archives
        public bool deletePlaylistsEnabled = false;
        
        private PlaylistItem miniplayerSelectedPlaylist = null;                      // currently playing PlaylistItem
        private bool ignoreSelectionChanged = false;
        private string statusText;

        public PlaylistsDataModel() { }

        //
        // interfaces to GUI lists
        //
        public IPlaylistsGUIList PlaylistsMiniplayerGUIList { get; set; }
        public IPlaylistsGUIList PlaylistsTabPLGUIList { get; set; }

        //
        // XAML bindings
        //
        public ObservableCollection<object> PlaylistsList
        {
            get { return playlistsList; }
            set { playlistsList = value; Notify("PlaylistsList"); }
        }

        public List<PlaylistItem> PlaylistTabSelectedPlaylists
        {
            get { return playlistTabSelectedPlaylists; }
            set
            {
                playlistTabSelectedPlaylists = value;
                Notify("PlaylistTabSelectedPlaylists");
                // With a null or empty list this passes null, which clears IsSelectedInTabPL on
                // every playlist.
                SetSelectedPlaylist(PlaylistTabSelectedPlaylist, false);
                // Raised by hand because PlaylistTabSelectedPlaylist has no setter of its own to
                // notify.
                Notify("PlaylistTabSelectedPlaylist");
            }
        }

        public PlaylistItem PlaylistTabSelectedPlaylist
        {
            // For a selection [A, B] this returns A.
            get { return (playlistTabSelectedPlaylists != null && playlistTabSelectedPlaylists.Count > 0) ? playlistTabSelectedPlaylists[0] : null; }
        }

        public PlaylistItem MiniplayerSelectedPlaylist
        {
            get { return miniplayerSelectedPlaylist; }
            set
            {
                miniplayerSelectedPlaylist = value;
                Notify("MiniplayerSelectedPlaylist");               // this is the MP Now Playing list
                // Passing true touches only IsSelectedInMP flags, so the tab highlight stays as it
                // was.
                SetSelectedPlaylist(value, true);
            }
        }

        public bool IgnoreSelectionChanged
        {
            get { return ignoreSelectionChanged; }
            set { ignoreSelectionChanged = value; Notify("IgnoreSelectionChanged"); }
        }

        public string StatusText
        {
            get { return statusText; }

            set
            {
                // Skips the notification when the same text is set again.
                if (statusText != value)
                {
                    statusText = value;
                    Notify("StatusText");
                }
            }
        }

        private void SetSelectedPlaylist(PlaylistItem selItem, bool inMP)
        {
            // The foreach casts each entry to PlaylistBaseItem, so an entry of another type throws
            // InvalidCastException; entries that are not PlaylistItem are skipped below.
            foreach (PlaylistBaseItem pli in playlistsList)
            {
                PlaylistItem pl = pli as PlaylistItem;
                if (pl != null)
                {
                    // Both type and UUID must match, so items of different types that share a UUID
                    // are not highlighted together.
                    if (selItem != null && pl.PlaylistItemType == selItem.PlaylistItemType && pl.UUID == selItem.UUID)
                    {       // we have found the selected item in the list, used for highlighting the selected item
                        if (inMP)
                            pl.IsSelectedInMP = true;
                        else
                            pl.IsSelectedInTabPL = true;
                    }
                    else
                    {
                        if (inMP)
                            pl.IsSelectedInMP = false;
                        else
                            pl.IsSelectedInTabPL = false;
                    }
                }
            }
        }
    }
}
