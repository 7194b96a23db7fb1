/*
 * Holds the audio tags (artist, title, album, track, genre, year) and the movie fields (type,
 * series, episode, season and episode numbers) of a recorded item, and calls UIDelayedNotify with
 * the property name whenever a setter changes a value. After setItemDisplayData has attached an
 * ItemDisplayData, each later change to an audio tag is also copied onto it through a BeginInvoke
 * on UIDispatcher.Dispatcher. The movie fields and PictureFilePath stay only on this object. Tags
 * can therefore be filled in before any display item exists, and attaching one copies the current
 * audio tags across in a single step.
 */
using System;
using ManagedInterfaces;
using SolneTor;
using BelsaTra.Utils;

namespace CaptureCore
{
	/// <summary>
	/// this class transports the data retrieved from the stream to the recorded itemdisplaydata and
	/// has to be declared outside the combined class, as it could contain data prior to the file being created.
	/// </summary>
	public class CaptureCoreItemTags : BindableObject, ICaptureCoreItemTags
	{
		public CaptureCoreItemTags()
		{
		}

		#region AudioItems

		public string Artist
		{
			get
			{
				return artist;
			}
			set
			{
				// Setting an equal value does nothing: there is no notification and no dispatch,
				// so repeating the same tag causes no UI work.
				if (artist != value)
				{
					artist = value;                    
					UIDelayedNotify("Artist");

					if (attachedItemDisplayData != null)
					{
						// The queued lambda reads the artist field when it runs on the dispatcher,
						// not when it was queued, so two quick changes both deliver the newer
						// value.
						UIDispatcher.Dispatcher.BeginInvoke(new Action(() =>
						{
							attachedItemDisplayData.Artist = artist;
						}));
					}
				}
			}
		}
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				if (title != value)
				{
					title = value;                    
					UIDelayedNotify("Title");

					if (attachedItemDisplayData != null)
					{
						UIDispatcher.Dispatcher.BeginInvoke(new Action(() =>
						{
							attachedItemDisplayData.Title = title;
						}));
					}
				}
			}
		}
		public string Album
		{
			get
			{
				return album;
			}
			set
			{
				if (album != value)
				{
					album = value;
					UIDelayedNotify("Album");

					if (attachedItemDisplayData != null)
					{
						UIDispatcher.Dispatcher.BeginInvoke(new Action(() =>
						{
							attachedItemDisplayData.Album = album;
						}));
					}
				}
			}
		}
		public int TrackNumber
		{
			get
			{
				return trackNumber;
			}
			set
			{
				if (trackNumber != value)
				{
					trackNumber = value;
					UIDelayedNotify("TrackNumber");

					if (attachedItemDisplayData != null)
					{
						UIDispatcher.Dispatcher.BeginInvoke(new Action(() =>
						{
							// Zero or negative numbers show as an empty string, so 7 becomes "7"
							// and 0 becomes "". setItemDisplayData applies the same rule.
							attachedItemDisplayData.TrackNumber = trackNumber > 0 ? trackNumber.ToString() : string.Empty;
						}));
					}
				}
			}
		}
		public string Genre
		{
			get
			{
				return genre;
			}
			set
			{
				if (genre != value)
				{
					genre = value;
					UIDelayedNotify("Genre");

					if (attachedItemDisplayData != null)
					{
						UIDispatcher.Dispatcher.BeginInvoke(new Action(() =>
						{
							attachedItemDisplayData.Genre = genre;
						}));
					}
				}
			}
		}
		public int Year
		{
			get
			{
				return year;
			}
			set
			{
				if (year != value)
				{
					year = value;
					UIDelayedNotify("Year");

					if (attachedItemDisplayData != null)
					{
						UIDispatcher.Dispatcher.BeginInvoke(new Action(() =>
						{
							attachedItemDisplayData.Year = year;
						}));
					}
				}
			}
		}
		/// <summary>
		/// A plain auto-property: it raises no notification and is not copied to the attached
		/// display item.
		/// </summary>
		public string PictureFilePath
		{
			get;
			set;
		}


		/// <summary>
		/// Assigns through the property setters, so each value that changes notifies and, if a
		/// display item is attached, is dispatched on its own.
		/// </summary>
		public void set(string artist, string title, string album, int trackNumber, string genre, int year)
		{
			Artist = artist;
			Title = title;
			Album = album;
			TrackNumber = trackNumber;
			Genre = genre;
			Year = year;
		}

		/// <summary>
		/// Leaves Genre and Year unchanged.
		/// </summary>
		public void set(string artist, string title, string album, int trackNumber)
		{
			Artist = artist;
			Title = title;
			Album = album;
			TrackNumber = trackNumber;
		}

		public bool hasArtist()
		{
			return !string.IsNullOrEmpty(artist);
		}

		public bool hasTitle()
		{
			return !string.IsNullOrEmpty(title);
		}

		public bool hasArtistOrTitle()
		{
			return !string.IsNullOrEmpty(artist) || !string.IsNullOrEmpty(title);
		}

		/// <summary>
		/// A year of 0 or below counts as missing.
		/// </summary>
		public bool hasYear()
		{
			return Year > 0;
		}

		/// <summary>
		/// Copies directly on the calling thread, not through the dispatcher. The item must not be
		/// null, since it is dereferenced right after being stored. Any earlier attached item is
		/// replaced and gets no further updates.
		/// </summary>
		public void setItemDisplayData(ItemDisplayData item)
		{
			attachedItemDisplayData = item;

			attachedItemDisplayData.Artist = Artist;
			attachedItemDisplayData.Title = Title;
			attachedItemDisplayData.Genre = Genre;
			attachedItemDisplayData.Album = Album;
			attachedItemDisplayData.TrackNumber = TrackNumber > 0 ? TrackNumber.ToString() : string.Empty;
			attachedItemDisplayData.Year = Year;            
		}

        #endregion

        #region Movies

        /// <summary>
        /// The movie fields only notify; none of them is forwarded to the attached ItemDisplayData.
        /// </summary>
        public MovieType MovieType
        {
            get
            {
                return movieType;
            }
            set
            {
                if (movieType != value)
                {
                    movieType = value;
                    UIDelayedNotify("MovieType");
                }
            }
        }

        public string Serie
        {
            get
            {
                return serie;
            }
            set
            {
                if (serie != value)
                {
                    serie = value;
                    UIDelayedNotify("Serie");
                }
            }
        }

        public string Episode
        {
            get
            {
                return episode;
            }
            set
            {
                if (episode != value)
                {
                    episode = value;
                    UIDelayedNotify("Episode");
                }
            }
        }

        public int SeasonNr
        {
            get
            {
                return seasonNr;
            }
            set
            {
                if (seasonNr != value)
                {
                    seasonNr = value;
                    UIDelayedNotify("SeasonNr");
                }
            }
        }

        public int EpisodeNr
        {
            get
            {
                return episodeNr;
            }
            set
            {
                if (episodeNr != value)
                {
                    episodeNr = value;
                    UIDelayedNotify("EpisodeNr");
                }
            }
        }        

		/// <summary>
		/// Each assignment goes through its setter, so only the fields that actually change notify.
		/// </summary>
		public void set(MovieType type, string serie, string episode, int seasonNr, int episodeNr)
		{
			this.MovieType = type;
			Serie = serie;
			Episode = episode;
			SeasonNr = seasonNr;
			EpisodeNr = episodeNr;
        }

        #endregion

		#region members

		/// <summary>
		/// Null until setItemDisplayData is called; the audio setters check it before dispatching.
		/// </summary>
		private ItemDisplayData attachedItemDisplayData = null;
		private string artist;
		private string title;
		private string album;
		private int trackNumber;
		private string genre;      
		private int year;
		private MovieType movieType;
		private string serie;
		private string episode;
		private int seasonNr;
	    private int episodeNr;
	    #endregion
	}
}
