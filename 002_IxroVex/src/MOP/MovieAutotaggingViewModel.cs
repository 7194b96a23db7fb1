using System;
using System.Xml.Serialization;

using ManagedInterfaces;

namespace MOP
{
    /// <summary>
    /// Plain data passed in to set up a movie autotagging session.
    /// </summary>
    public class MovieAutotaggingParams
	{
		/// <summary>
		/// Handle for native code; IntPtr.Zero means no target was given.
		/// </summary>
		public IntPtr nativeTarget = IntPtr.Zero;
        public string targetName;
        public MovieAutotaggingSearchInput searchInput;
		public bool autoSearch;
		public bool canEditTags;
		public bool isSaveTags;
		public bool isSkipTags;
	}

	public class MovieAutotaggingSearchInput : BindableObject
	{
		/// <summary>
		/// property group: Title: title, Season Nr, Episode Nr
		/// </summary>
		public bool IsMovie
		{
			get { return this.isMovie; }
			set { this.SetAndNotify(ref this.isMovie, value, "IsMovie", "IsTVSeries"); }
		}
		protected bool isMovie = true;
		/// <summary>
		/// Inverse view of isMovie; setting it only acts when it would flip the state, and then
		/// raises both names.
		/// </summary>
		public bool IsTVSeries
		{
			get { return !this.isMovie; }
			set { if (this.isMovie == value) { this.isMovie = !value; this.Notify("IsMovie"); this.Notify("IsTVSeries"); } }
		}

		public string Title
		{
			get { return this.title; }
			set { this.SetAndNotify(ref this.title, value, "Title"); }
		}
		protected string title;

		public string SeasonNr
		{
			get { return this.seasonNr; }
			set { this.SetAndNotify(ref this.seasonNr, value, "SeasonNr"); }
		}
		protected string seasonNr;

		public string EpisodeNr
		{
			get { return this.episodeNr; }
			set { this.SetAndNotify(ref this.episodeNr, value, "EpisodeNr"); }
		}
		protected string episodeNr;
	}

	/// <summary>
	/// Viewmodel for movie autotagging,
	/// intended to set automatically a movie's or TV episode's tags.
	/// </summary>
    public class MovieAutotaggingViewModel : BindableObject
	{
		/// <summary>
		/// Clears only the searching state; the input, tags and action flags keep their values.
		/// </summary>
		public void reset()
		{
			this.IsSearching = false;
		}

		/*
		 * 1- search fields
		 * 2- available tags from found content items
		 * */
		#region Search Input Properties

		public String MainInstruction
		{
			get { return this.mainInstruction; }
			set { this.SetAndNotify(ref this.mainInstruction, value, "MainInstruction"); }
		}
		protected string mainInstruction;

		public MovieAutotaggingSearchInput SearchInput { get { return this.searchInput; } }
		private MovieAutotaggingSearchInput searchInput = new MovieAutotaggingSearchInput();
		/// <summary>
		/// Copies the values into the existing instance rather than replacing it, so bindings to
		/// SearchInput stay attached; the searchInput argument must not be null.
		/// </summary>
		public void setSearchInput(MovieAutotaggingSearchInput searchInput)
		{
			this.searchInput.IsMovie = searchInput.IsMovie;
			this.searchInput.Title = searchInput.Title;
			// A movie has no season or episode, so both are cleared to empty strings instead of
			// being copied.
			if (searchInput.IsMovie)
			{
				this.searchInput.SeasonNr = string.Empty;
				this.searchInput.EpisodeNr = string.Empty;
			}
			else
			{
				this.searchInput.SeasonNr = searchInput.SeasonNr;
				this.searchInput.EpisodeNr = searchInput.EpisodeNr;
			}
		}

		/// <summary>
		/// property group: Search: button, progress bar, dots?...
		/// </summary>
		public bool IsSearching
		{
			get { return this.isSearching; }
			set { this.SetAndNotify(ref this.isSearching, value, "IsSearching"); }
		}
		protected bool isSearching = false;

		#endregion

		#region Search Output Result Properties

		/// <summary>
		/// property group: available tags: a list of available tags: poster+myTags
		/// </summary>
		public TagsListViewModel AvailableTags { get { return this.availableTags; } }
		protected TagsListViewModel availableTags = new TagsListViewModel();

		/// <summary>
		/// property group: selected tags: a tagsviewmodel with the tags to be assigned: poster (a preview) + myTags (usually the poster's TagsViewModel)
		/// </summary>
        public TagsViewModel SelectedTags
		{
			get { return this.selectedTags; }
            set { this.SetAndNotify(ref this.selectedTags, value, "SelectedTags"); }
		}
		protected TagsViewModel selectedTags;

		#endregion

		#region Actions Properties

		public bool CanEditTags
		{
			get { return this.canEditTags; }
			set { this.SetAndNotify(ref this.canEditTags, value, "CanEditTags"); }
		}
		protected bool canEditTags;

		public bool IsSaveTags
		{
			get { return this.isSaveTags; }
			set { this.SetAndNotify(ref this.isSaveTags, value, "IsSaveTags"); }
		}
		protected bool isSaveTags;

		public bool IsSkipTags
		{
			get { return this.isSkipTags; }
			set { this.SetAndNotify(ref this.isSkipTags, value, "IsSkipTags"); }
		}
		protected bool isSkipTags;

		#endregion
	}
}
