/*
 * Holds the window state that the view binds to: which device columns show, the active MoTab,
 * duplicate-cleaning mode, own and foreign file lists, and a set of enable flags and tooltips.
 * Many getters have no field of their own. They combine moTab with the settings in ViewOptions, so
 * a tab switch changes what ShowGenresView, HorizontalLayout, FileViewsMode and others return. Any
 * setter that moves their inputs must therefore call Notify for each dependent name. onTabChanged
 * does this for the tab and also forwards the switch to Filters, so both Filters and ViewOptions
 * must be assigned before the tab changes or derived getters are read.
 */
using ManagedInterfaces;
using System.Windows;

namespace MOP
{
	public class MoUIStateViewModel : BindableObject
	{
		#region Properties
		/// <summary>
		/// Neither object is created here, yet onTabChanged dereferences Filters and most
		/// tab-dependent getters dereference ViewOptions, so both must be set before binding.
		/// </summary>
		public MoFiltersViewModel Filters { get; set; }
		public MoViewOptionsViewModel ViewOptions { get; set; }

        /// <summary>
        /// The pair starts as (true, false), so IsVisibleFirstDeviceOnly is the initial choice.
        /// </summary>
        protected bool isFirstDeviceVisible = true;
        protected bool isSecondDeviceVisible = false;
		/// <summary>
		/// Writes both flags together and notifies only if at least one differs. All five names are
		/// raised because the Only and Both getters are computed from the pair. Example: going from
		/// (true, false) to (true, true) turns IsVisibleFirstDeviceOnly false and
		/// IsVisibleBothDevices true.
		/// </summary>
		public void setVisibleDevices(bool isFirstDeviceVisible, bool isSecondDeviceVisible)
		{
			if (this.isFirstDeviceVisible != isFirstDeviceVisible || this.isSecondDeviceVisible != isSecondDeviceVisible)
			{
				this.isFirstDeviceVisible = isFirstDeviceVisible;
				this.isSecondDeviceVisible = isSecondDeviceVisible;
				this.Notify("IsVisibleFirstDevice");
				this.Notify("IsVisibleSecondDevice");
				this.Notify("IsVisibleFirstDeviceOnly");
				this.Notify("IsVisibleSecondDeviceOnly");
				this.Notify("IsVisibleBothDevices");
			}
		}
		public bool IsVisibleFirstDevice { get { return this.isFirstDeviceVisible; } }
		public bool IsVisibleSecondDevice { get { return this.isSecondDeviceVisible; } }
		/// <summary>
		/// These three act like radio buttons: setting true selects that combination and setting
		/// false does nothing. A control being cleared cannot change the pair, and (false, false)
		/// can be reached only through setVisibleDevices.
		/// </summary>
		public bool IsVisibleFirstDeviceOnly
		{
			get { return this.IsVisibleFirstDevice && !this.IsVisibleSecondDevice; }
			set { if (value) { this.setVisibleDevices(true, false); } }
		}
		public bool IsVisibleSecondDeviceOnly
		{
			get { return !this.isFirstDeviceVisible && this.isSecondDeviceVisible; }
			set { if (value) { this.setVisibleDevices(false, true); } }
		}
		public bool IsVisibleBothDevices
		{
			get { return this.isFirstDeviceVisible && this.isSecondDeviceVisible; }
			set { if (value) { this.setVisibleDevices(true, true); } }
		}
        public bool IsDevicesTabVisible
        {
            get { return this.isDevicesTabVisible; }
            set { this.SetAndNotify(ref this.isDevicesTabVisible, value, "IsDevicesTabVisible"); }
        }
        protected bool isDevicesTabVisible;

        /// <summary>
        /// Derived from the tab and refreshed by onTabChanged, since it has no setter of its own.
        /// </summary>
        public bool IsVisibleBothDevicesTab { get { return !this.IsFilesTab; } }

		private bool isOwnVisualArtistBrowserVisible = false;
		public bool IsOwnVisualArtistBrowserVisible
		{
			get { return isOwnVisualArtistBrowserVisible; }
			// Also raises HorizontalLayout and ViewsVisibility, because on the music tab
			// HorizontalLayout is false whenever this browser is visible.
			set { SetAndNotify(ref this.isOwnVisualArtistBrowserVisible, value, "IsOwnVisualArtistBrowserVisible", "HorizontalLayout", "ViewsVisibility"); }
		}

		/// <summary>
		/// Always true. updateViewsVisibility still raises a notification for it after tab,
		/// file-list or duplicate-mode changes.
		/// </summary>
		public bool ViewsVisibility { get { return true; } }
		public void updateViewsVisibility() { this.Notify("ViewsVisibility"); }

		//MoTab
        protected MoTab moTab = MoTab.TabMusic;
		/// <summary>
		/// Re-announces the tab-derived names it lists, plus layout, views and duplicate mode, then
		/// lets Filters react. Other tab-dependent names, such as ShowGenresView, FileViewsMode or
		/// CanCombineDuplicates, are not among those raised here.
		/// </summary>
		public void onTabChanged()
		{
			this.Notify("IsLogicalTab");
			this.Notify("IsMAETab");
			this.Notify("IsFilesTab");
            this.Notify("IsVisibleBothDevicesTab");
			this.updateViewsVisibility();
			this.updateHorizontalLayout();
			this.updateCleaningDuplicatesMode();
			this.Filters.onTabChanged();
		}
		public MoTab MoTab
		{
			get { return this.moTab; }
			set				
			{ 
				// onTabChanged runs only when SetAndNotify reports that the stored tab changed, so
				// assigning the current tab again triggers no fan-out.
				if (this.SetAndNotify(ref this.moTab, value, "MoTab")) 
					this.onTabChanged();
			}
		}
		public bool IsMAETab { get { return this.MoTab == MoTab.TabMoviesAndEntertainment; } }
		public bool IsLogicalTab { get { return this.MoTab == MoTab.TabMusic; } }
        public bool IsFilesTab { get { return this.MoTab == MoTab.TabFiles; } }

		//genres, artists and albums view visibility
		public bool ShowGenresView { 
			// Needs the view option, the music tab and duplicate cleaning off. With the option on
			// in TabMusic while cleaning duplicates, the result is false.
			get { return this.ViewOptions.ShowGenresView && !this.IsCleaningDuplicatesMode && this.IsLogicalTab;} 
		}
		public bool ShowArtistsView { 
			get { return this.ViewOptions.ShowArtistsView && this.IsLogicalTab; } 
		}
		public bool ShowAlbumsView { 
			get { return this.ViewOptions.ShowAlbumsView && this.IsLogicalTab; } 
		}

		//albums, artist and genres images
		public bool ShowAlbumImages {
			// Unlike artist and genre images, album images ignore the active tab.
			get { return this.ViewOptions.ShowAlbumImages; }
		}
		public bool ShowArtistImages {
			get { return this.ViewOptions.ShowArtistImages && this.IsLogicalTab; }
		}
		public bool ShowGenreImages {
			get { return this.ViewOptions.ShowGenreImages && !this.IsCleaningDuplicatesMode && this.IsLogicalTab; }
		}

		// view layout (two column or two rows - horizontal layout)
		public bool HorizontalLayout 
		{
			get
			{
				// On TabMusic the stored option applies unless the own visual artist browser is
				// shown. TabMoviesAndEntertainment is always horizontal and TabFiles never is.
				switch (this.MoTab)
				{
				case MoTab.TabMusic: 
					return this.ViewOptions.HorizontalLayout && !this.IsOwnVisualArtistBrowserVisible;
				case MoTab.TabMoviesAndEntertainment:
					return true;
                case MoTab.TabFiles:
                    return false;
				default:
					return false;
				}
			}
		}
		public bool CanSetHorizontalLayout
		{
			get
			{
				// Mirrors HorizontalLayout: on TabMusic the option may be changed only while the
				// own visual artist browser is hidden, and on TabFiles it is locked.
				switch (this.MoTab)
				{
				case MoTab.TabMusic:
					return !this.IsOwnVisualArtistBrowserVisible;
				case MoTab.TabMoviesAndEntertainment:
					return true;
                case MoTab.TabFiles:
                    return false;
				default:
					return false;
				}
			}
		}
		public void updateHorizontalLayout() { this.Notify("HorizontalLayout"); }

		// own and foreign computers / devices
		public bool ShowTwoFileLists { get { return this.ShowOwnFileList && this.ShowForeignFileList; } }
		public void notifyShowTwoFileLists() 
		{
			this.Notify("ShowTwoFileLists");
			this.updateViewsVisibility();
		}
        protected bool showTwoFileLists = true;

        /// <summary>
        /// Both lists start visible, so ShowTwoFileLists starts true.
        /// </summary>
        protected bool showOwnFileList = true;
		public bool ShowOwnFileList 
		{
			get { return this.showOwnFileList; }
			// The combined names are raised only when SetAndNotify reports a real change.
			set { if (this.SetAndNotify(ref this.showOwnFileList, value, "ShowOwnFileList")) this.notifyShowTwoFileLists(); }
		}

        protected bool showForeignFileList = true;
		public bool ShowForeignFileList 
		{
			get { return this.showForeignFileList; }
			set { if (this.SetAndNotify(ref this.showForeignFileList, value, "ShowForeignFileList")) this.notifyShowTwoFileLists(); }
		}

        // file views mode, including RichList and ColumnTable
		public bool IsTwoFileViewsMode
		{
			get
			{
				// Checks whether the tab's current mode is one of its list-style modes. On music
				// that means SimpleList, ImageList or RichList, so ColumnTable on music gives
				// false.
				switch (this.MoTab)
				{
                case MoTab.TabMusic:
                    return this.ViewOptions.ShowSimpleListViewMusic || this.ViewOptions.ShowImageListViewMusic || this.ViewOptions.ShowRichListViewMusic;
                case MoTab.TabMoviesAndEntertainment:
                    return this.ViewOptions.ShowSimpleListViewMAE || this.ViewOptions.ShowImageListViewMAE;
                case MoTab.TabFiles:
                    return this.ViewOptions.ShowSimpleListViewFiles || this.ViewOptions.ShowImageListViewFiles;
				default:
					return false;
				}
			}
		}
		/// <summary>
		/// Delegates to the per-tab static check in MoViewOptionsViewModel. For example, ImageList
		/// is valid on TabMoviesAndEntertainment but not on TabMusic or TabFiles.
		/// </summary>
		public bool isValidFileViewsMode(ViewDisplayType displayType)
		{
			switch (this.MoTab)
			{
			case MoTab.TabMusic:
                return MoViewOptionsViewModel.isValidFileViewsModeMusic(displayType);
			case MoTab.TabMoviesAndEntertainment:
                return MoViewOptionsViewModel.isValidFileViewsModeMAE(displayType);
            case MoTab.TabFiles:
                return MoViewOptionsViewModel.isValidFileViewsModeFiles(displayType);
			default:
				return false;
			}
		}
        /// <summary>
        /// Twitter mode is offered only on the music tab.
        /// </summary>
        public bool isValidFileViewsTwitterMode()
        {
            switch (this.MoTab)
            {
            case MoTab.TabMusic:
                return true;
            default:
                return false;
            }
        }
		/// <summary>
		/// Routes to the mode ViewOptions stores for the active tab. An unknown tab reads
		/// SimpleList and drops writes. Any ViewDisplayType is accepted here; isValidFileViewsMode
		/// is the separate check, and ViewOptions raises only its per-tab names.
		/// </summary>
		public ViewDisplayType FileViewsMode
		{
			get
			{
				switch (this.MoTab)
				{
                case MoTab.TabMusic:
					return this.ViewOptions.FileViewsModeMusic;
                case MoTab.TabMoviesAndEntertainment:
					return this.ViewOptions.FileViewsModeMAE;
                case MoTab.TabFiles:
                    return this.ViewOptions.FileViewsModeFiles;
				default:
					return ViewDisplayType.SimpleList;
				}
			}
			set
			{
				switch (this.MoTab)
				{
                case MoTab.TabMusic:
					this.ViewOptions.FileViewsModeMusic = value;
					break;
                case MoTab.TabMoviesAndEntertainment:
					this.ViewOptions.FileViewsModeMAE = value;
					break;
                case MoTab.TabFiles:
                    this.ViewOptions.FileViewsModeFiles = value;
                    break;
				}
			}
		}
		/// <summary>
		/// Only TabMusic stores a twitter flag. Other tabs always read false and ignore writes.
		/// </summary>
		public bool FileViewsTwitterMode
		{
			get
			{
				switch (this.MoTab)
				{
                case MoTab.TabMusic:
					return this.ViewOptions.FileViewsTwitterModeMusic;
                case MoTab.TabMoviesAndEntertainment:
                    return false;
                case MoTab.TabFiles:
                    return false;
				default:
					return false;
				}
			}
			set
			{
				switch (this.MoTab)
				{
                case MoTab.TabMusic:
					this.ViewOptions.FileViewsTwitterModeMusic = value;
					break;
                case MoTab.TabMoviesAndEntertainment:
					break;
                case MoTab.TabFiles:
                    break;
				}
			}
		}
		/// <summary>
		/// The four list flags exclude twitter mode, so at most one of these five is true. On music
		/// with twitter on, only IsTwitterTab is true.
		/// </summary>
		public bool IsFileSimpleListTab { get { return !this.FileViewsTwitterMode && this.FileViewsMode == ViewDisplayType.SimpleList; } }
		public bool IsFileImageListTab { get { return !this.FileViewsTwitterMode && this.FileViewsMode == ViewDisplayType.ImageList; } }
		public bool IsFileRichListTab { get { return !this.FileViewsTwitterMode && this.FileViewsMode == ViewDisplayType.RichList; } }
		public bool IsFileColumnTableTab { get { return !this.FileViewsTwitterMode && this.FileViewsMode == ViewDisplayType.ColumnTable; } }
		public bool IsTwitterTab { get { return this.FileViewsTwitterMode; } }
		/// <summary>
		/// These five flags are notified only here, so after changing the tab, FileViewsMode or
		/// FileViewsTwitterMode, callers invoke this to refresh them.
		/// </summary>
		public void updateFileViewsMode() 
		{
			this.Notify("IsFileSimpleListTab");
			this.Notify("IsFileImageListTab");
			this.Notify("IsFileRichListTab");
			this.Notify("IsFileColumnTableTab");
			this.Notify("IsTwitterTab");
		}
		
		// MOAnywhere
		protected bool isAnywhereFeatureEnabled = true;
		public bool IsAnywhereFeatureEnabled
		{
			get { return this.isAnywhereFeatureEnabled; }
			set { this.SetAndNotify(ref this.isAnywhereFeatureEnabled, value, "IsAnywhereFeatureEnabled"); }
		}
		protected EAnywhereStatus anywhereStatus;
		public EAnywhereStatus AnywhereStatus
		{
			get { return this.anywhereStatus; }
			set { this.SetAndNotify(ref this.anywhereStatus, value, "AnywhereStatus"); }
		}
		protected string anywhereLedTooltip;
		public string AnywhereLedTooltip
		{
            get { return this.anywhereLedTooltip; }
			set { this.SetAndNotify(ref this.anywhereLedTooltip, value, "AnywhereLedTooltip"); }
		}

		public bool IsDeleteEnabled
		{
			get { return this.isDeleteEnabled; }
			set { this.SetAndNotify(ref this.isDeleteEnabled, value, "IsDeleteEnabled"); }
		}
		protected bool isDeleteEnabled = false;

		public bool IsEditToolsEnabled
		{
			get { return this.isEditToolsEnabled; }
			set { this.SetAndNotify(ref this.isEditToolsEnabled, value, "IsEditToolsEnabled"); }
		}
		protected bool isEditToolsEnabled = false;

		public bool IsMOVABEnabled
		{
			get { return this.isMOVABEnabled; }
			set { this.SetAndNotify(ref this.isMOVABEnabled, value, "IsMOVABEnabled"); }
		}
		protected bool isMOVABEnabled = false;

		public bool ShowExtendedFilters
		{
			get { return this.showExtendedFilters; }
			set { this.SetAndNotify(ref this.showExtendedFilters, value, "ShowExtendedFilters"); }
		}
		protected bool showExtendedFilters = false;

		public bool IsViewFilterActive
		{
			get { return this.isViewFilterActive; }
			set { this.SetAndNotify(ref this.isViewFilterActive, value, "IsViewFilterActive"); }
		}
		protected bool isViewFilterActive = false;

		public bool IsFilterEyeActive
		{
			get { return this.isFilterEyeActive; }
			set { this.SetAndNotify(ref this.isFilterEyeActive, value, "IsFilterEyeActive"); }
		}
		protected bool isFilterEyeActive = false;

		/// <summary>
		/// Only the music tab allows combining duplicates.
		/// </summary>
		public bool CanCombineDuplicates
		{
			get
			{
				switch (this.MoTab)
				{
				case MoTab.TabMusic:
					return true;
				case MoTab.TabMoviesAndEntertainment:
					return false;
                case MoTab.TabFiles:
                    return false;
				default:
					return false;
				}
			}
		}
		/// <summary>
		/// Each tab keeps its own cleaning flag, so leaving a tab and returning to it restores that
		/// tab's setting.
		/// </summary>
		protected bool isCleaningDuplicatesModeMusicTab = false;
		protected bool isCleaningDuplicatesModeFilesTab = false;
		/// <summary>
		/// TabMoviesAndEntertainment always reads false. A write there is dropped but still raises
		/// both notifications.
		/// </summary>
		public bool IsCleaningDuplicatesMode
		{
			get
			{
                switch (this.MoTab)
                {
                case MoTab.TabMusic:
                    return this.isCleaningDuplicatesModeMusicTab;
                case MoTab.TabMoviesAndEntertainment:
                    return false;
                case MoTab.TabFiles:
                    return this.isCleaningDuplicatesModeFilesTab;
                default:
                    return false;
                }
			}
			set
			{
				switch (this.MoTab)
				{
				case MoTab.TabMusic:
					this.isCleaningDuplicatesModeMusicTab = value;
					break;
                case MoTab.TabFiles:
                    this.isCleaningDuplicatesModeFilesTab = value;
                    break;
				}
				// Notifies unconditionally, even when neither the value nor the stored flag
				// changed.
				this.updateCleaningDuplicatesMode();
				this.updateViewsVisibility();
			}
		}
		/// <summary>
		/// Also called from onTabChanged, because the getter's result depends on the tab.
		/// </summary>
		public void updateCleaningDuplicatesMode() { this.Notify("IsCleaningDuplicatesMode"); }

		public bool IsAppendToPlaylistEnabled
		{
			get { return this.isAppendToPlaylistEnabled; }
			set { this.SetAndNotify(ref this.isAppendToPlaylistEnabled, value, "IsAppendToPlaylistEnabled"); }
		}
		protected bool isAppendToPlaylistEnabled = false;

		public string AppendToPlaylistTooltip
		{
			get { return this.appendToPlaylistTooltip; }
			set { this.SetAndNotify(ref this.appendToPlaylistTooltip, value, "AppendToPlaylistTooltip"); }
		}
		protected string appendToPlaylistTooltip;
		#endregion

	}
}
