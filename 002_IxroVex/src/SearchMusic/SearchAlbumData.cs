/*
 * Collects extra metadata for a track search result and applies it, and models album, compilation
 * and all-albums entries in search lists. ExtraInfoBuilder marks its SearchResultData as loading
 * when it is built, gathers values and a picture source, then StoreExtraInfoIntoSearchResult
 * copies the values and clears the loading flag. SearchAlbumData loads its cover through a
 * CachedImage. When that image arrives it is copied to PrimaryPicture and CompilationImage is
 * re-notified. The wish entry for the wishlist is created lazily, and its kind depends on whether
 * the entry is an all-albums item, a plain album or a compilation.
 */
using System;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Media;
using ManagedInterfaces;
using BelsaTra.Utils;
using System.Net;
using System.ComponentModel;
using IxroVex.Utils;
using jData.media;
using BelsaTra.ArtistBrowser;
using IxroVex;
using NewArtistBrowser;
using Wishlist;
using IxroVex.TormeraServerAPI;

namespace SearchMusic
{
	// --------------------------------------------------------------------------------------------

	public class ExtraInfoBuilder
	{
		/// <summary>
		/// A local file path takes precedence over downloaded bytes in BuildAndSetImage, even when
		/// both are set.
		/// </summary>
		private string picturePath;
		private Byte[] pictureBytes;

		public SearchResultData SearchResult { get; private set; }
		public SearchAlbumData SelectedAlbum { get; private set; }
		public bool Success { get; set; }
		public string Lyrics { get; set; }
		public string Album { get; set; }
		public string Genre { get; set; }
		public int Year { get; set; }
		public int Bitrate { get; set; }

		/// <summary>
		/// The result is flagged as loading at once. Within this class, only
		/// StoreExtraInfoIntoSearchResult clears these flags again, so every builder needs that
		/// call to end the loading state.
		/// </summary>
		public ExtraInfoBuilder( SearchResultData searchResult, SearchAlbumData selectedAlbum )
		{
			SearchResult = searchResult;
			SelectedAlbum = selectedAlbum;
			searchResult.IsExtraInfoLoading = true;
			searchResult.HasExtraInfoLoaded = false;
			Lyrics = string.Empty;
			Album = string.Empty;
			Genre = string.Empty;
			Year = 0;
			Bitrate = 0;
			Success = false;
		}

		public void SetPictureFromLocalPath( string picturePath )
		{
			this.picturePath = picturePath;
		}

		/// <summary>
		/// DownloadData is synchronous, so this blocks the calling thread until the download ends.
		/// Only WebException is caught here; other exceptions reach the caller.
		/// </summary>
		public void SetPictureFromURL( string pictureURL )
		{
			if ( string.IsNullOrEmpty( pictureURL ) )
			{
				// wait for PostProcessing to replace empty pictures from other sources
				pictureBytes = null;
				return;
			}

			try
			{
				WebClient wc = new WebClient();
				pictureBytes = wc.DownloadData( pictureURL );
			}
			catch ( WebException ex )
			{
				Logger.Instance().WriteLog( LogLevels.warning, "[ExtraInfoBuilder] Failed to download thumbnail: " + ex.Message );
				pictureBytes = null;
			}
		}

		/// <summary>
		/// Only non-empty strings and positive numbers are copied, so blanks never overwrite values
		/// the result already has. For example, Year 0 leaves SearchResult.Year unchanged. When
		/// Success is false nothing is copied and no image is built, but the loading flags are
		/// still reset.
		/// </summary>
		public void StoreExtraInfoIntoSearchResult()
		{
			Logger.Instance().WriteLog( LogLevels.debug, "[ExtraInfoBuilder] Setting extra info: success=" + Success );
			if ( Success )
			{
				if ( !string.IsNullOrEmpty( Lyrics ) )
				{
					SearchResult.Lyrics = Lyrics;
				}
				if ( !string.IsNullOrEmpty( Album ) )
				{
					SearchResult.Album = Album;
				}

				if ( !string.IsNullOrEmpty( Genre ) )
				{
					SearchResult.Genre = Genre;
				}

				if ( Year > 0 )
				{
					SearchResult.Year = Year;
				}

				if ( Bitrate > 0 )
				{
					SearchResult.Bitrate = Bitrate;
				}

				this.BuildAndSetImage();
			}
			// HasExtraInfoLoaded is set before IsExtraInfoLoading is cleared, so the loading flag
			// is not yet false when the final loaded state is written.
			SearchResult.HasExtraInfoLoaded = Success;
			SearchResult.IsExtraInfoLoading = false;
		}


		// ------------------------------------------------------------------------

		private void BuildAndSetImage()
		{
			BitmapImage img = null;

			// This is an else-if chain: if a path is set but GetImageFromFile yields null, the
			// downloaded bytes are not tried as a fallback.
			if ( !string.IsNullOrEmpty( picturePath ) )
			{
				img = ImageUtils.GetImageFromFile( picturePath, true );
			}
			else if ( pictureBytes != null && pictureBytes.Length != 0 )
			{
				try
				{
					img = new System.Windows.Media.Imaging.BitmapImage();

					img.BeginInit();
					img.StreamSource = new MemoryStream( pictureBytes );
					img.EndInit();

					// Freezing makes the bitmap readable from threads other than the one that
					// decoded it, such as the UI thread when this runs in the background.
					if ( img.CanFreeze )
					{
						img.Freeze();
					}
				}
				catch ( Exception ex )
				{
					Logger.Instance().WriteLog( LogLevels.warning, "[ExtraInfoBuilder] Failed to build downloaded thumbnail: " + ex.Message );
					img = null;
				}
			}

			// When no image could be built, the existing PrimaryPicture is kept instead of being
			// cleared.
			if ( img != null )
			{
				SearchResult.PrimaryPicture = img;
			}
		}
	}


	// --------------------------------------------------------------------------------------------

	public class SearchAlbumData : SearchItemBase, IWishableItem
	{
		/// <summary>
		/// A plain public field, so changing it raises no property notification.
		/// </summary>
		public bool IsWishable = true;

		/// <summary>
		/// Builds an entry for one concrete album of an artist. The year text passes through the
		/// YearAsString setter, which also fills Year.
		/// </summary>
		public SearchAlbumData( jData.media.Album albumData, string artistName, string artistUid )
		{
			this.IsAllAlbum = false;
			this.CompilationData = null;

			this.Album = albumData.name;
			this.AlbumUID = albumData.albumUID;
			this.setAlbumCover( albumData.coverUrl );
			this.YearAsString = albumData.year;
			this.TracksNavigationUrl = albumData.tracksNavigationUrl;
			this.Artist = artistName;
			this.ArtistUID = artistUid;
		}
		/// <summary>
		/// Builds the all-albums entry for an artist, with AlbumUID and year left empty. The
		/// proposal type is checked in this order. An ArtistProposal supplies the navigation URL
		/// and cover directly. An ArtistTrackProposal builds the URL from the artist UID and
		/// requests artist data asynchronously, so its cover arrives later through
		/// onArtistDataReceivedFromServer. Any other type leaves both cover and URL null.
		/// </summary>
		public SearchAlbumData(BelsaTra.ArtistBrowser.SearchProposalItem artist)
		{
			this.IsAllAlbum = true;
			this.CompilationData = null;
			this.AlbumUID = string.Empty;
			this.YearAsString = string.Empty;
			this.ArtistUID = artist.ArtistUid;
			this.Artist = artist.ArtistName;
			if (artist is ArtistProposal)
			{
				this.TracksNavigationUrl = ((ArtistProposal)artist).TracksNavigationUrl;
				this.setAlbumCover(((ArtistProposal)artist).CoverUrl);
			}
			else if (artist is ArtistTrackProposal)
			{
				TracksNavigationUrl = ArtistBrowserAPI.buildTracksNavigationUrl(artist.ArtistUid);
				ArtistsDataProvider.InstanceUsedByAllOthersExceptMO.getArtistDataByName_Asynchronously(
						artist.ArtistName, onArtistDataReceivedFromServer );
			}
			else
			{
				AlbumCover = null;
				TracksNavigationUrl = null;
			}
		}

		private bool isSpecialItem_SimilarTo = false;
		public bool IsSpecialItem_SimilarTo
		{
			get { return this.isSpecialItem_SimilarTo; }
			// All three special-item setters hand SetAndNotify the names of all three flags, not
			// only their own.
			set { SetAndNotify( ref this.isSpecialItem_SimilarTo, value, "IsSpecialItem_SimilarTo", "IsSpecialItem_Genre", "IsSpecialItem_RadiostationHistory" ); }
		}

		private bool isSpecialItem_Genre = false;
		public bool IsSpecialItem_Genre
		{
			get { return this.isSpecialItem_Genre; }
			set { SetAndNotify( ref this.isSpecialItem_Genre, value, "IsSpecialItem_Genre", "IsSpecialItem_SimilarTo", "IsSpecialItem_RadiostationHistory" ); }
		}

		private bool isSpecialItem_RadiostationHistory = false;
		public bool IsSpecialItem_RadiostationHistory
		{
			get { return this.isSpecialItem_RadiostationHistory; }
			set { SetAndNotify( ref this.isSpecialItem_RadiostationHistory, value, "IsSpecialItem_RadiostationHistory", "IsSpecialItem_SimilarTo", "IsSpecialItem_Genre" ); }
		}

		/// <summary>
		/// Builds a compilation placeholder showing a local image. AlbumUID and TracksNavigationUrl
		/// stay null. CompilationImage is notified by hand because localCompilationImage is a field
		/// without its own notification.
		/// </summary>
		public SearchAlbumData( string displayText, BitmapImage localCompImg )
		{
			this.CompilationData = new jData.media.Compilation();
			this.CompilationData.compilation = displayText;

			this.IsAllAlbum = false;
			this.Album = displayText;

			this.localCompilationImage = localCompImg;
			Notify( "CompilationImage" );
		}

		/// <summary>
		/// Chains with a null display text, so both Album and the compilation text are null.
		/// </summary>
		public SearchAlbumData( BitmapImage localCompImg ) : this( null, localCompImg ) { }

		/// <summary>
		/// Sets the cover through UIDispatcher.BeginInvoke instead of on the thread that delivers
		/// the artist data, which queues the update rather than running it inline.
		/// </summary>
		private void onArtistDataReceivedFromServer( ArtistData artistData )
		{
			UIDispatcher.BeginInvoke( new Action( () =>
			{
				setAlbumCover( artistData.ImageUriString );
			} ) );
		}

		/// <summary>
		/// Compilation entries have an empty Artist and ArtistUID. Because CompilationData is
		/// non-null, the wish built for them is a CompilationWish.
		/// </summary>
		public SearchAlbumData( jData.media.Compilation compilationData )
		{
			this.CompilationData = compilationData;

			this.IsAllAlbum = false;
			this.Album = compilationData.compilation;
			this.AlbumUID = compilationData.compilationUID;
			this.setAlbumCover( compilationData.coverUrl );
			this.Artist = string.Empty;
			this.ArtistUID = string.Empty;
			this.YearAsString = compilationData.year;
			this.TracksNavigationUrl = compilationData.tracksNavigationUrl;
		}

		public string AlbumUID { get; private set; }
		public string ArtistUID { get; private set; }

		private CachedImage albumCover = null;
		public CachedImage AlbumCover
		{
			get { return albumCover; }
			// The setter also notifies CompilationImage, because that getter reads AlbumCover.
			private set { SetAndNotify( ref albumCover, value, "AlbumCover", "CompilationImage" ); }
		}

		public bool IsAllAlbum { get; private set; }

		public string TracksNavigationUrl { get; private set; }

		public jData.media.Compilation CompilationData { get; protected set; }

		/// <summary>
		/// Parsed years are normalised through int.ToString: " 1999 " becomes "1999" with Year
		/// 1999, and "0099" becomes "99". Text that does not parse, such as "1999-2001", is stored
		/// trimmed with Year 0.
		/// </summary>
		private string yearAsString = string.Empty;
		public string YearAsString
		{
			get { return yearAsString; }
			private set
			{
				if ( string.IsNullOrEmpty( value ) )
				{
					yearAsString = string.Empty;
					Year = 0;
				}
				else
				{
					int n;
					if ( int.TryParse( value, out n ) )
					{
						yearAsString = n.ToString();
						Year = n;
					}
					else
					{
						yearAsString = value.Trim();
						Year = 0;
					}
				}
			}
		}


		// ------------------------------------------------------------------------
		#region IWishableItem

		bool IWishableItem.isWished()
		{
			return IsWished;
		}

		void IWishableItem.setWished( bool wished )
		{
			IsWished = wished;
		}

		private BaseWish wishItem = null;
		BaseWish IWishableItem.getWishItem()
		{
			// The wish is created once and reused, with its kind fixed by the state at the first
			// call. An all-albums entry gives an ArtistWish, an entry without CompilationData
			// gives an ArtistAlbumWish, and anything else gives a CompilationWish.
			if ( wishItem == null )
			{
				if ( IsAllAlbum )
				{
					wishItem = new ArtistWish( ArtistUID, Artist );
				}
				else if ( CompilationData == null )
				{
					wishItem = new ArtistAlbumWish( AlbumUID, Artist, Album, TracksNavigationUrl );
				}
				else
				{
					wishItem = new CompilationWish( AlbumUID, Album, TracksNavigationUrl );
				}
			}
			return wishItem;
		}

		#endregion
		// ------------------------------------------------------------------------

		private void setAlbumCover( string url )
		{
			// A null or empty URL leaves the current cover untouched instead of clearing it. Each
			// non-empty URL creates a new CachedImage and subscribes to it.
			if ( !string.IsNullOrEmpty( url ) )
			{
				AlbumCover = new CachedImage( url, false );
				AlbumCover.PropertyChanged += onAlbumCoverPropertyChangedEventHandler;
			}
		}

		private void onAlbumCoverPropertyChangedEventHandler( object sender, PropertyChangedEventArgs e )
		{
			// The handler reads the current AlbumCover, not the sender. Once a non-null Image
			// appears, it copies the image, unsubscribes so this happens only once, and
			// re-notifies CompilationImage, whose getter now returns the cover.
			if ( "Image".Equals( e.PropertyName ) && AlbumCover.Image != null )
			{
				this.PrimaryPicture = AlbumCover.Image;
				AlbumCover.PropertyChanged -= onAlbumCoverPropertyChangedEventHandler;
				Notify( "CompilationImage" );
			}
		}


		// ------------------------------------------------------------------------
		
		private ImageSource localCompilationImage = null;
        /// <summary>
        /// Shows the loaded album cover once it exists; until then, the local compilation image is
        /// shown, which may be null.
        /// </summary>
        public ImageSource CompilationImage
        {
            get 
            {
                if ( AlbumCover != null && AlbumCover.Image != null )
                {
                    return AlbumCover.Image;
                }
                return localCompilationImage;
            }
        }
	}

	// --------------------------------------------------------------------------------------------
}
