/*
 * Gathers the mini player's state. A playlists model, two current-playlist models (one for the
 * tab, one for the mini player), three synchronizers and two info objects are created with the
 * instance. The device, progress and copy-progress view models are injected later through the set
 * methods and stay null until then. Filters and UI state are handed on to both current-playlist
 * models, so both lists share one filter object and one state object. Setting the new-tracks text
 * also sets the visibility of the brackets shown around it.
 */
using System;
using ManagedInterfaces;

namespace MOP
{
    public class MiniPlayerDataModel : BindableObject
    {
        /// <summary>
        /// Created with the instance; the public properties below expose these without setters.
        /// </summary>
        protected PlaylistsDataModel playlistsDataModel = new PlaylistsDataModel();
        protected CurrentPlaylistDataModel tabPlaylistDataModel = new CurrentPlaylistDataModel();
        protected CurrentPlaylistDataModel miniplayerPlaylistDataModel = new CurrentPlaylistDataModel();
        protected IxroVex.TormeraSync.PlaylistsSynchronizer playlistsSynchronizer = new IxroVex.TormeraSync.PlaylistsSynchronizer();
        protected IxroVex.TormeraSync.LastPlaylistSynchronizer lastplaylistSynchronizer = new IxroVex.TormeraSync.LastPlaylistSynchronizer();
        protected IxroVex.TormeraSync.DevicesSynchronizer devicesSynchronizer = new IxroVex.TormeraSync.DevicesSynchronizer();
        protected MBSInfo mbsInfo = new MBSInfo();
        protected AnywhereInfo anywhereInfo = new AnywhereInfo(); 
        /// <summary>
        /// No initializer, so it stays null until the MopCommonFilters setter runs.
        /// </summary>
        private MopCommonFiltersViewModel mopCommonFilters;

        protected MoDeviceViewModel secondDeviceViewModel;
        protected MoProgressViewModel progressViewModel;
        protected MoCopyProgressViewModel copyProgressViewModel;

        private bool secondDeviceSelected; 
        private bool isExportEnabled;
        private string exportToSecondDeviceText;
      
        private string exportButtonTooltip;
        private string selectedForExport;
        private string playlistViewCtrl_NewTracksText;
        private System.Windows.Visibility showNewTrackBrackets;

        public MiniPlayerDataModel()
        {
            // The default Visibility value is Visible, so the brackets are hidden explicitly until
            // a non-empty new-tracks text arrives.
            showNewTrackBrackets = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Takes only the second device, which backs the SecondDevice getter; it is null until this
        /// is called.
        /// </summary>
        public void setDevicesViewModels(MoDeviceViewModel secondDeviceViewModel)
        {
            this.secondDeviceViewModel = secondDeviceViewModel;
        }

        /// <summary>
        /// Pushes the same filters object into both current-playlist models. Unlike the other
        /// setters, it raises no notification and assigns even when the value is unchanged.
        /// </summary>
        public MopCommonFiltersViewModel MopCommonFilters
        {
            get { return mopCommonFilters; }

            set
            {
                mopCommonFilters = value;
                MiniplayerPlaylist.MopCommonFilters = value;
                TabPlaylist.MopCommonFilters = value;
            }
        }

        /// <summary>
        /// The UI state is not stored here; it goes straight to both current-playlist models.
        /// </summary>
        public void setMopUIStateViewModel(MoUIStateViewModel UIState)
        {
            MiniplayerPlaylist.UIState = UIState;
            TabPlaylist.UIState = UIState;
        }

        public MoDeviceViewModel SecondDevice
        {
            get {return secondDeviceViewModel;}
        }

        public MoProgressViewModel Progress
        {
            get { return progressViewModel; }
        }
        /// <summary>
        /// Progress returns null until this has been called.
        /// </summary>
        public void setProgressViewModel(MoProgressViewModel progressViewModel)
        {
            this.progressViewModel = progressViewModel;
        }

        public MoCopyProgressViewModel CopyProgress
        {
            get { return copyProgressViewModel; }
        }
        public void setCopyProgressViewModel(MoCopyProgressViewModel copyProgressViewModel)
        {
            this.copyProgressViewModel = copyProgressViewModel;
        }

        public PlaylistsDataModel Playlists
        {
            get { return playlistsDataModel; }
            
        }

        public CurrentPlaylistDataModel TabPlaylist
        {
            get { return tabPlaylistDataModel; }
        }


        public CurrentPlaylistDataModel MiniplayerPlaylist
        {
            get { return miniplayerPlaylistDataModel; }
        }

        public IxroVex.TormeraSync.PlaylistsSynchronizer PlaylistsSync
        {
            get { return playlistsSynchronizer; }
        }

        public IxroVex.TormeraSync.LastPlaylistSynchronizer LastPlaylistSync
        {
            get { return lastplaylistSynchronizer; }
        }

        public IxroVex.TormeraSync.DevicesSynchronizer DevicesSync
        {
            get { return devicesSynchronizer; }
        }

        public MBSInfo MBSInfoObj
        {
            get { return mbsInfo; }
        }

        public AnywhereInfo AnywhereInfoObj
        {
            get { return anywhereInfo; }
        }

        public virtual bool SecondDeviceSelected
        {
            get { return secondDeviceSelected; }

            set
            {
                if (secondDeviceSelected != value)
                {
                    secondDeviceSelected = value;

                    Notify("SecondDeviceSelected");
                }
            }
        }

        public bool IsExportEnabled
        {
            get { return isExportEnabled; }

            set
            {
                if (isExportEnabled != value)
                {
                    isExportEnabled = value;

                    Notify("IsExportEnabled");
                }
            }
        }

        public string ExportToSecondDeviceText
        {
            get { return exportToSecondDeviceText; }

            set
            {
                if (exportToSecondDeviceText != value)
                {
                    exportToSecondDeviceText = value;

                    Notify("ExportToSecondDeviceText");
                }
            }
        }

        public string ExportButtonTooltip
        {
            get { return exportButtonTooltip; }

            set
            {
                if (exportButtonTooltip != value)
                {
                    exportButtonTooltip = value;

                    Notify("ExportButtonTooltip");
                }
            }
        }

        public string SelectedForExport
        {
            get { return selectedForExport; }

            set
            {
                if (selectedForExport != value)
                {
                    selectedForExport = value;

                    Notify("SelectedForExport");
                }
            }
        }

        /// <summary>
        /// Raises the text notification first, then updates ShowNewTrackBrackets, which notifies
        /// again only if the visibility actually changes.
        /// </summary>
        public string PlaylistViewCtrl_NewTracksText
        {
            get { return playlistViewCtrl_NewTracksText; }

            set
            {
                if (playlistViewCtrl_NewTracksText != value)
                {
                    playlistViewCtrl_NewTracksText = value;

                    Notify("PlaylistViewCtrl_NewTracksText");

                    // Only the exact empty string hides the brackets. "3" gives Visible, "" gives
                    // Hidden, and null gives Visible because null is not equal to "".
                    ShowNewTrackBrackets = playlistViewCtrl_NewTracksText == "" ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible; 
                }
            }
        }

        /// <summary>
        /// It can also be set directly, but the next change of the new-tracks text overwrites it.
        /// </summary>
        public System.Windows.Visibility ShowNewTrackBrackets
        {
            get { return showNewTrackBrackets; }

            set
            {
                if (showNewTrackBrackets != value)
                {
                    showNewTrackBrackets = value;
                    Notify("ShowNewTrackBrackets");
                }
            }
        }

    }
}
