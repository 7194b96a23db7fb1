/*
 * Stores the user's view choices: the browser panes, images, album sort order, and a separate file
 * display mode for each of the music, movies-and-entertainment and files tabs. Plain flags go
 * through SetAndNotify. The browser choice, the sort order and each tab's mode are also exposed as
 * bool Option or Show properties for option-button style binding. Because those bools read the
 * shared value, its setter raises every sibling name. Static isValidFileViewsMode checks state
 * which display types each tab allows, and MoUIStateViewModel dispatches to them and to the
 * per-tab modes by active tab.
 */
using SolneTor;
using ManagedInterfaces;

namespace MOP
{
	public class MoViewOptionsViewModel : BindableObject
	{
		#region Properties

		/// <summary>
		/// Raises both Option names as well, since they read this same field.
		/// </summary>
		public bool UseArtistSimiliarityBrowser 
		{
			get { return this.useArtistSimiliarityBrowser; }
			set 
			{ 
				if (this.useArtistSimiliarityBrowser != value) 
				{
					this.useArtistSimiliarityBrowser = value;
					this.Notify("UseArtistSimiliarityBrowser");
					this.Notify("UseArtistSimiliarityBrowserOption");
					this.Notify("UseColumnBrowserOption");
				}
			}
		}
		protected bool useArtistSimiliarityBrowser = false;
		/// <summary>
		/// Setting true selects the similarity browser, and setting false is ignored, so clearing
		/// one option button cannot reverse the choice. UseColumnBrowserOption is its inverse.
		/// </summary>
		public bool UseArtistSimiliarityBrowserOption
		{
			get { return this.useArtistSimiliarityBrowser; }
			set { if (value) this.UseArtistSimiliarityBrowser = true; }
		}
		public bool UseColumnBrowserOption
		{
			get { return !this.useArtistSimiliarityBrowser; }
			set { if (value) this.UseArtistSimiliarityBrowser = false; }
		}


		public bool ShowGenresView 
		{
			get { return this.showGenresView; }
			set { this.SetAndNotify(ref this.showGenresView, value, "ShowGenresView"); }
		}
		/// <summary>
		/// Of the three panes, only the artists view starts shown.
		/// </summary>
		protected bool showGenresView = false;

		public bool ShowArtistsView 
		{
			get { return this.showArtistsView; }
			set { this.SetAndNotify(ref this.showArtistsView, value, "ShowArtistsView"); }
		}
        protected bool showArtistsView = true;

		public bool ShowAlbumsView 
		{
			get { return this.showAlbumsView; }
			set { this.SetAndNotify(ref this.showAlbumsView, value, "ShowAlbumsView"); }
		}
		protected bool showAlbumsView = false;

        public bool GroupViewsContent
        {
            get { return this.groupViewsContent; }
            set { this.SetAndNotify(ref this.groupViewsContent, value, "GroupViewsContent"); }
        }
        protected bool groupViewsContent = false;

		public bool HorizontalLayout 
		{
			get { return this.horizontalLayout; }
			set { this.SetAndNotify(ref this.horizontalLayout, value, "HorizontalLayout"); }
		}
		/// <summary>
		/// Holds only the stored choice. MoUIStateViewModel.HorizontalLayout combines it with the
		/// active tab and the visual artist browser.
		/// </summary>
		protected bool horizontalLayout = false;

		public bool SortAlbumsByYear
		{
			get { return this.sortAlbumsByYear; }
			set 
			{ 
				// Same pattern as the browser choice: the two Option bools are raised too. The
				// default sorts albums by year.
				if (this.sortAlbumsByYear != value) 
				{
					this.sortAlbumsByYear = value;
					this.Notify("SortAlbumsByYear");
					this.Notify("SortAlbumsByYearOption");
					this.Notify("SortAlbumsByNameOption");
				}
			}
		}
		protected bool sortAlbumsByYear = true;
		public bool SortAlbumsByYearOption
		{
			get { return this.sortAlbumsByYear; }
			set { if (value) this.SortAlbumsByYear = true; }
		}
		public bool SortAlbumsByNameOption
		{
			get { return !this.sortAlbumsByYear; }
			set { if (value) this.SortAlbumsByYear = false; }
		}

		public bool ShowAlbumImages 
		{
			get { return this.showAlbumImages; }
			set { this.SetAndNotify(ref this.showAlbumImages, value, "ShowAlbumImages"); }
		}
		protected bool showAlbumImages = true;

		public bool ShowArtistImages 
		{
			get { return this.showArtistImages; }
			set { this.SetAndNotify(ref this.showArtistImages, value, "ShowArtistImages"); }
		}
		protected bool showArtistImages = true;

		public bool ShowGenreImages 
		{
			get { return this.showGenreImages; }
			set { this.SetAndNotify(ref this.showGenreImages, value, "ShowGenreImages"); }
		}
		protected bool showGenreImages = true;

		public bool SelectAndCheckMode 
		{
			get { return this.selectAndCheckMode; }
			set { this.SetAndNotify(ref this.selectAndCheckMode, value, "SelectAndCheckMode"); }
		}
		protected bool selectAndCheckMode = false;

		public bool FileViewsTwitterModeMusic 
		{
			get { return this.fileViewsTwitterModeMusic; }
			set { this.SetAndNotify(ref this.fileViewsTwitterModeMusic, value, "FileViewsTwitterModeMusic"); }
		}
		/// <summary>
		/// Music-only. MoUIStateViewModel reads or writes it only while TabMusic is active.
		/// </summary>
		protected bool fileViewsTwitterModeMusic = false;

		public ViewDisplayType FileViewsModeMusic 
		{
			get { return this.fileViewsModeMusic; }
			set
			{
				// Raises all four Show…Music names because their values follow this field. Going
				// from RichList to ColumnTable turns ShowRichListViewMusic false and
				// ShowColumnTableViewMusic true.
				if (this.fileViewsModeMusic != value)
				{
					this.fileViewsModeMusic = value;
					this.Notify("FileViewsModeMusic");
					this.Notify("ShowSimpleListViewMusic");
					this.Notify("ShowImageListViewMusic");
					this.Notify("ShowRichListViewMusic");
					this.Notify("ShowColumnTableViewMusic");
				}
			}
		}
		/// <summary>
		/// Defaults to RichList, which isValidFileViewsModeMusic accepts.
		/// </summary>
		protected ViewDisplayType fileViewsModeMusic = ViewDisplayType.RichList;
		/// <summary>
		/// Music accepts only RichList and ColumnTable. Show bools exist for SimpleList and
		/// ImageList too, and their setters can still store those modes.
		/// </summary>
		public static bool isValidFileViewsModeMusic(ViewDisplayType mode)
		{
            return mode == ViewDisplayType.RichList || mode == ViewDisplayType.ColumnTable;
		}
		/// <summary>
		/// Each Show bool is true when the mode matches. Setting true stores that mode, and setting
		/// false does nothing.
		/// </summary>
		public bool ShowSimpleListViewMusic { get { return this.fileViewsModeMusic == ViewDisplayType.SimpleList; } set { if (value) this.FileViewsModeMusic = ViewDisplayType.SimpleList; } }
		public bool ShowImageListViewMusic { get { return this.fileViewsModeMusic == ViewDisplayType.ImageList; } set { if (value) this.FileViewsModeMusic = ViewDisplayType.ImageList; } }
		public bool ShowRichListViewMusic { get { return this.fileViewsModeMusic == ViewDisplayType.RichList; } set { if (value) this.FileViewsModeMusic = ViewDisplayType.RichList; } }
		public bool ShowColumnTableViewMusic { get { return this.fileViewsModeMusic == ViewDisplayType.ColumnTable; } set { if (value) this.FileViewsModeMusic = ViewDisplayType.ColumnTable; } }

		public ViewDisplayType FileViewsModeMAE 
		{
			get { return this.fileViewsModeMAE; }
			set
			{
				// This tab has no rich-list bool, so only three Show names are raised.
				if (this.fileViewsModeMAE != value)
				{
					this.fileViewsModeMAE = value;
					this.Notify("FileViewsModeMAE");
					this.Notify("ShowSimpleListViewMAE");
                    this.Notify("ShowImageListViewMAE");
                    this.Notify("ShowColumnTableViewMAE");
				}
			}
		}
        protected ViewDisplayType fileViewsModeMAE = ViewDisplayType.ImageList;
		/// <summary>
		/// SimpleList, ImageList and ColumnTable are valid here; RichList is not.
		/// </summary>
		public static bool isValidFileViewsModeMAE(ViewDisplayType mode)
		{
            return mode == ViewDisplayType.SimpleList || mode == ViewDisplayType.ImageList || mode == ViewDisplayType.ColumnTable;
        }
		public bool ShowSimpleListViewMAE { get { return this.fileViewsModeMAE == ViewDisplayType.SimpleList; } set { if (value) this.FileViewsModeMAE = ViewDisplayType.SimpleList; } }
        public bool ShowImageListViewMAE { get { return this.fileViewsModeMAE == ViewDisplayType.ImageList; } set { if (value) this.FileViewsModeMAE = ViewDisplayType.ImageList; } }
        public bool ShowColumnTableViewMAE { get { return this.fileViewsModeMAE == ViewDisplayType.ColumnTable; } set { if (value) this.FileViewsModeMAE = ViewDisplayType.ColumnTable; } }

        public ViewDisplayType FileViewsModeFiles
        {
            get { return this.fileViewsModeFiles; }
            set
            {
                if (this.fileViewsModeFiles != value)
                {
                    this.fileViewsModeFiles = value;
                    this.Notify("FileViewsModeFiles");
                    this.Notify("ShowSimpleListViewFiles");
                    this.Notify("ShowImageListViewFiles");
                    this.Notify("ShowColumnTableViewFiles");
                }
            }
        }
        /// <summary>
        /// Defaults to SimpleList, which is valid for the files tab.
        /// </summary>
        protected ViewDisplayType fileViewsModeFiles = ViewDisplayType.SimpleList;
        /// <summary>
        /// Accepts only SimpleList and ColumnTable, although ShowImageListViewFiles can still store
        /// ImageList.
        /// </summary>
        public static bool isValidFileViewsModeFiles(ViewDisplayType mode)
        {
            return mode == ViewDisplayType.SimpleList || mode == ViewDisplayType.ColumnTable;
        }
        public bool ShowSimpleListViewFiles { get { return this.fileViewsModeFiles == ViewDisplayType.SimpleList; } set { if (value) this.FileViewsModeFiles = ViewDisplayType.SimpleList; } }
        public bool ShowImageListViewFiles { get { return this.fileViewsModeFiles == ViewDisplayType.ImageList; } set { if (value) this.FileViewsModeFiles = ViewDisplayType.ImageList; } }
        public bool ShowColumnTableViewFiles { get { return this.fileViewsModeFiles == ViewDisplayType.ColumnTable; } set { if (value) this.FileViewsModeFiles = ViewDisplayType.ColumnTable; } }
		#endregion
	}
}
