/*
 * Keeps an original copy and an edited copy of nine tag fields of one item: artist, album artist,
 * pure title, title suffix, album, track number, year, file name and genre. It also keeps an
 * editable flag and a modified flag for most of these fields. Assigning an Orig value copies it
 * into the edited value, and every change to an edited value compares it with its original to keep
 * the matching modified flag current. After a change, each edited setter calls a virtual ...WasSet
 * hook that is empty here, so derived classes can react to edits. clear() returns the object to a
 * blank state and is also what the constructor runs.
 */
using BelsaTra;
using BelsaTra.Utils;
using ManagedInterfaces;

namespace MOP
{
    /// <summary>
    /// Changes go through SetAndNotify from BindableObject; the string setters use its bool result
    /// to decide whether to recompute the modified flag and call the hook.
    /// </summary>
    public class InplaceEditableUVItemViewModel : BindableObject
    {
        #region Construction and Destruction

        /// <summary>
        /// Using clear() here makes the initial state identical to the state after a reset.
        /// </summary>
        public InplaceEditableUVItemViewModel()
        {
            clear();
        }

        /// <summary>
        /// Goes through the public setters, so SetAndNotify runs for each value, and a derived
        /// class's ...WasSet hooks can fire during the reset when an edited value changes to empty.
        /// The modified flags are set false at the end, which matches every original and edited
        /// pair now being empty.
        /// </summary>
        public void clear()
        {
            this.EnableNotifications = false;
            this.IsArtistEditable = false;
            this.IsAlbumArtistEditable = false;
            this.IsTitleEditable = false;
            this.IsTrackNumberEditable = false;
            this.IsAlbumEditable = false;
            this.IsYearEditable = false;
            this.IsFileNameEditable = false;
            this.IsGenreEditable = false;
            this.ItemVM = null;
            this.OrigArtist = string.Empty;
            this.Artist = string.Empty;
            this.IsArtistModified = false;
            this.OrigAlbumArtist = string.Empty;
            this.AlbumArtist = string.Empty;
            this.IsAlbumArtistModified = false;
            this.PureTitle = string.Empty;
            this.OrigPureTitle = string.Empty;
            this.IsPureTitleModified = false;
            this.TitleSuffix = string.Empty;
            this.OrigTitleSuffix = string.Empty;
            this.IsTitleSuffixModified = false;
            this.Album = string.Empty;
            this.OrigAlbum = string.Empty;
            this.IsAlbumModified = false;
            this.TrackNumber = string.Empty;
            this.OrigTrackNumber = string.Empty;
            this.IsTrackNumberModified = false;
            this.Year = string.Empty;
            this.OrigYear = string.Empty;
            this.IsYearModified = false;
            this.FileName = string.Empty;
            this.OrigFileName = string.Empty;
            this.IsFileNameModified = false;
            this.Genre = string.Empty;
            this.OrigGenre = string.Empty;
            this.IsGenreModified = false;
        }

        /// <summary>
        /// Ors the nine field flags; ItemVM, OrigFileExt and the editable flags play no part.
        /// Example: only Year edited from "1999" to "2000" makes IsYearModified true, so this
        /// returns true.
        /// </summary>
        public bool IsModified()
        {
            return this.IsArtistModified ||
                   this.IsAlbumArtistModified ||
                   this.IsPureTitleModified ||
                   this.IsTitleSuffixModified ||
                   this.IsAlbumModified ||
                   this.IsTrackNumberModified ||
                   this.IsYearModified ||
                   this.IsFileNameModified ||
                   this.IsGenreModified;
        }

        #endregion

        #region Public Properties

        public UVItemViewModel ItemVM
        {
            get
            {
                return this.itemVM;
            }
            set
            {
                SetAndNotify( ref this.itemVM, value, "ItemVM" );
            }
        }

        /// <summary>
        /// This setter writes the field directly instead of calling SetAndNotify, so changing it
        /// raises no change notification.
        /// </summary>
        public bool EnableNotifications
        {
            get
            {
                return this.enableNotifications;
            }
            set
            {
                this.enableNotifications = value;
            }
        }

        public bool IsArtistEditable
        {
            get
            {
                return this.isArtistEditable;
            }
            set
            {
                SetAndNotify( ref this.isArtistEditable, value, "IsArtistEditable" );
            }
        }

        /// <summary>
        /// Assigning an original also overwrites the edited value, which discards any pending edit
        /// of the field. The flag is recomputed here because the Artist setter only does so when
        /// SetAndNotify returns true. Example: with Artist "Foo" and original "Bar" the field is
        /// modified; setting OrigArtist to "Foo" leaves this line computing "Foo" != "Foo", so the
        /// flag becomes false.
        /// </summary>
        public string OrigArtist
        {
            get
            {
                return this.origArtist;
            }
            set
            {
                SetAndNotify(ref this.origArtist, value, "OrigArtist");
                this.Artist = value;
                this.IsArtistModified = this.origArtist != this.artist;
            }
        }

        /// <summary>
        /// The != comparison is ordinal and case-sensitive, so "abba" against an original "ABBA"
        /// counts as modified. The hook runs after the flag update, so an override already sees the
        /// current IsArtistModified.
        /// </summary>
        public string Artist
        {
            get
            {
                return this.artist;
            }
            set
            {
                if ( SetAndNotify( ref this.artist, value, "Artist" ) )
                {
                    this.IsArtistModified = this.origArtist != this.artist;
                    this.ArtistWasSet( this.artist );
                }
            }
        }

        /// <summary>
        /// Empty here; the Artist setter calls it with the new value, and only after SetAndNotify
        /// returned true.
        /// </summary>
        public virtual void ArtistWasSet( string artist )
        {
        }

        public bool IsArtistModified
        {
            get
            {
                return this.isArtistModified;
            }
            set
            {
                SetAndNotify( ref this.isArtistModified, value, "IsArtistModified" );
            }
        }

        public bool IsAlbumArtistEditable
        {
            get
            {
                return this.isAlbumArtistEditable;
            }
            set
            {
                SetAndNotify(ref this.isAlbumArtistEditable, value, "IsAlbumArtistEditable");
            }
        }

        /// <summary>
        /// Works like OrigArtist: the edited AlbumArtist is overwritten, and the flag is recomputed
        /// whatever the AlbumArtist setter did.
        /// </summary>
        public string OrigAlbumArtist
        {
            get
            {
                return this.origAlbumArtist;
            }
            set
            {
                SetAndNotify(ref this.origAlbumArtist, value, "OrigAlbumArtist");
                this.AlbumArtist = value;
                this.IsAlbumArtistModified = this.origAlbumArtist != this.albumArtist;
            }
        }

        public string AlbumArtist
        {
            get
            {
                return this.albumArtist;
            }
            set
            {
                // The flag is updated first and the hook is called second, both only when
                // SetAndNotify returns true.
                if (SetAndNotify( ref this.albumArtist, value, "AlbumArtist" ))
                {
                    this.IsAlbumArtistModified = this.origAlbumArtist != this.albumArtist;
                    this.AlbumArtistWasSet( this.albumArtist );
                }
            }
        }

        public virtual void AlbumArtistWasSet( string albumArtist )
        {
        }

        public bool IsAlbumArtistModified
        {
            get
            {
                return this.isAlbumArtistModified;
            }
            set
            {
                SetAndNotify( ref this.isAlbumArtistModified, value, "IsAlbumArtistModified" );
            }
        }

        /// <summary>
        /// The title is split into PureTitle and TitleSuffix, each with its own original and
        /// modified flag, but only this one editable flag exists for the title.
        /// </summary>
        public bool IsTitleEditable
        {
            get
            {
                return this.isTitleEditable;
            }
            set
            {
                SetAndNotify( ref this.isTitleEditable, value, "IsTitleEditable" );
            }
        }

        /// <summary>
        /// Works like OrigArtist: it resets the edited PureTitle and then recomputes the flag
        /// directly.
        /// </summary>
        public string OrigPureTitle
        {
            get
            {
                return this.origPureTitle;
            }
            set
            {
                SetAndNotify(ref this.origPureTitle, value, "OrigPureTitle");
                this.PureTitle = value;
                this.IsPureTitleModified = this.origPureTitle != this.pureTitle;
            }
        }

        public string PureTitle
        {
            get
            {
                return this.pureTitle;
            }
            set
            {
                if (SetAndNotify(ref this.pureTitle, value, "PureTitle"))
                {
                    this.IsPureTitleModified = this.origPureTitle != this.pureTitle;
                    this.PureTitleWasSet(this.pureTitle);
                }
            }
        }

        public virtual void PureTitleWasSet(string pureTitle)
        {
        }

        public bool IsPureTitleModified
        {
            get
            {
                return this.isPureTitleModified;
            }
            set
            {
                SetAndNotify( ref this.isPureTitleModified, value, "IsPureTitleModified" );
            }
        }

        /// <summary>
        /// Reads the OrigTitleSuffix property rather than the field, which returns the same value.
        /// </summary>
        public string OrigTitleSuffix
        {
            get
            {
                return this.origTitleSuffix;
            }
            set
            {
                SetAndNotify(ref this.origTitleSuffix, value, "OrigTitleSuffix");
                this.TitleSuffix = value;
                this.IsTitleSuffixModified = this.OrigTitleSuffix != this.titleSuffix;
            }
        }

        public string TitleSuffix
        {
            get
            {
                return this.titleSuffix;
            }
            set
            {
                if (SetAndNotify(ref this.titleSuffix, value, "TitleSuffix"))
                {
                    this.IsTitleSuffixModified = this.OrigTitleSuffix != this.titleSuffix;
                    this.TitleSuffixWasSet(this.titleSuffix);
                }
            }
        }

        public virtual void TitleSuffixWasSet(string titleSuffix)
        {
        }

        /// <summary>
        /// The setter is protected and the backing field is private, so only this class and derived
        /// classes can write this flag; IsModified still includes it.
        /// </summary>
        public bool IsTitleSuffixModified
        {
            get
            {
                return this.isTitleSuffixModified;
            }
            protected set
            {
                SetAndNotify( ref this.isTitleSuffixModified, value, "IsTitleSuffixModified" );
            }
        }

        public bool IsTrackNumberEditable
        {
            get
            {
                return this.isTrackNumberEditable;
            }
            set
            {
                SetAndNotify( ref this.isTrackNumberEditable, value, "IsTrackNumberEditable" );
            }
        }

        public string OrigTrackNumber
        {
            get
            {
                return this.origTrackNumber;
            }
            set
            {
                // Track numbers are kept as strings and compared ordinally, so an edit from "7" to
                // "07" counts as modified.
                SetAndNotify(ref this.origTrackNumber, value, "OrigTrackNumber");
                TrackNumber = value;
                this.IsTrackNumberModified = this.origTrackNumber != this.trackNumber;
            }
        }

        public string TrackNumber
        {
            get
            {
                return this.trackNumber;
            }
            set
            {
                if (SetAndNotify( ref this.trackNumber, value, "TrackNumber" ))
                {
                    this.IsTrackNumberModified = this.origTrackNumber != this.trackNumber;
                    this.TrackNumberWasSet( this.trackNumber );
                }
            }
        }

        public virtual void TrackNumberWasSet( string trackNumber )
        {
        }

        public bool IsTrackNumberModified
        {
            get
            {
                return this.isTrackNumberModified;
            }
            set
            {
                SetAndNotify( ref this.isTrackNumberModified, value, "IsTrackNumberModified" );
            }
        }

        public bool IsAlbumEditable
        {
            get
            {
                return this.isAlbumEditable;
            }
            set
            {
                SetAndNotify( ref this.isAlbumEditable, value, "IsAlbumEditable" );
            }
        }

        public string OrigAlbum
        {
            get
            {
                return this.origAlbum;
            }
            set
            {
                // Works like OrigArtist: the edited Album is overwritten and the flag is
                // recomputed here.
                SetAndNotify(ref this.origAlbum, value, "OrigAlbum");
                Album = value;
                this.IsAlbumModified = this.origAlbum != this.album;
            }
        }

        public string Album
        {
            get
            {
                return this.album;
            }
            set
            {
                if (SetAndNotify(ref this.album, value, "Album"))
                {
                    this.IsAlbumModified = this.origAlbum != this.album;
                    this.AlbumWasSet(this.album);
                }
            }
        } 

        public virtual void AlbumWasSet(string album)
        {
        }

        public bool IsAlbumModified
        {
            get
            {
                return this.isAlbumModified;
            }
            set
            {
                SetAndNotify(ref this.isAlbumModified, value, "IsAlbumModified");
            }
        } 

        public bool IsYearEditable
        {
            get
            {
                return this.isYearEditable;
            }
            set
            {
                SetAndNotify( ref this.isYearEditable, value, "IsYearEditable" );
            }
        }

        public string OrigYear
        {
            get
            {
                return this.origYear;
            }
            set
            {
                // Year is a string with no parsing, so "1999 " with a trailing space differs from
                // "1999".
                SetAndNotify(ref this.origYear, value, "OrigYear");
                Year = value;
                this.IsYearModified = this.origYear != this.year;
            }
        }

        public string Year
        {
            get
            {
                return this.year;
            }
            set
            {
                if (SetAndNotify(ref this.year, value, "Year"))
                {
                    this.IsYearModified = this.origYear != this.year;
                    this.YearWasSet(this.year);
                }
            }
        }

        public virtual void YearWasSet(string year)
        {
        }

        public bool IsYearModified
        {
            get
            {
                return this.isYearModified;
            }
            set
            {
                SetAndNotify( ref this.isYearModified, value, "IsYearModified" );
            }
        }

        public bool IsFileNameEditable
        {
            get
            {
                return this.isFileNameEditable;
            }
            set
            {
                SetAndNotify( ref this.isFileNameEditable, value, "IsFileNameEditable" );
            }
        }

        public string OrigFileName
        {
            get
            {
                return this.origFileName;
            }
            set
            {
                // Works like OrigArtist, and the comparison covers the name alone; OrigFileExt has
                // no part in IsFileNameModified.
                SetAndNotify(ref this.origFileName, value, "OrigFileName");
                FileName = value;
                this.IsFileNameModified = this.origFileName != this.fileName;
            }
        }

        /// <summary>
        /// Stored separately from the name and read by the FileName setter to build the argument it
        /// passes to its hook; assigning it does not call FileNameWasSet.
        /// </summary>
        public string OrigFileExt
        {
            get
            {
                return this.origFileExt;
            }
            set
            {
                SetAndNotify( ref this.origFileExt, value, "OrigFileExt" );
            }
        }

        public string FileName {
            get {
                return this.fileName;
            }
            set {
                // The flag compares the bare name, but the hook receives fileName + origFileExt.
                // Example: FileName "track01" with OrigFileExt ".mp3" passes "track01.mp3".
                if ( SetAndNotify( ref this.fileName, value, "FileName" ) )
                {
                    this.IsFileNameModified = this.origFileName != this.fileName;
                    this.FileNameWasSet( this.fileName + origFileExt);
                }
            }
        } 

        public virtual void FileNameWasSet( string fileName )
        {
        }

        public bool IsFileNameModified
        {
            get
            {
                return this.isFileNameModified;
            }
            set
            {
                SetAndNotify( ref this.isFileNameModified, value, "IsFileNameModified" );
            }
        }

        public bool IsGenreEditable
        {
            get
            {
                return this.isGenreEditable;
            }
            set
            {
                SetAndNotify( ref this.isGenreEditable, value, "IsGenreEditable" );
            }
        }

        public string OrigGenre
        {
            get
            {
                return this.origGenre;
            }
            set
            {
                // Works like OrigArtist: the edited Genre is overwritten and the flag is
                // recomputed.
                SetAndNotify(ref this.origGenre, value, "OrigGenre");
                Genre = value;
                this.IsGenreModified = this.origGenre != this.genre;
            }
        }

        public string Genre {
            get {
                return this.genre;
            }
            set {
                if ( SetAndNotify( ref this.genre, value, "Genre" ) )
                {
                    this.IsGenreModified = this.origGenre != this.genre;
                    this.GenreWasSet( this.genre );
                }
            }
        } 

        public virtual void GenreWasSet( string genre )
        {
        }

        public bool IsGenreModified
        {
            get
            {
                return this.isGenreModified;
            }
            set
            {
                SetAndNotify( ref this.isGenreModified, value, "IsGenreModified" );
            }
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// The backing fields are protected, so derived classes can read them. Writing them
        /// directly skips SetAndNotify, the flag recomputation and the hooks.
        /// </summary>
        protected UVItemViewModel itemVM;

        protected bool enableNotifications = false;

        protected bool isArtistEditable;
        protected string origArtist = string.Empty;
        protected string artist = string.Empty;

        protected bool isArtistModified;

        protected bool isAlbumArtistEditable;
        protected string origAlbumArtist = string.Empty;
        protected string albumArtist = string.Empty;

        protected bool isAlbumArtistModified;

        protected bool isTitleEditable;
        protected string origPureTitle = string.Empty;
        protected string pureTitle = string.Empty;

        protected bool isPureTitleModified;

        protected string origTitleSuffix = string.Empty;
        protected string titleSuffix = string.Empty;
        private bool isTitleSuffixModified;

        protected bool isTrackNumberEditable;

        protected string origTrackNumber = string.Empty;
        protected string trackNumber = string.Empty;

        protected bool isTrackNumberModified;

        protected bool isAlbumEditable;
        protected string origAlbum = string.Empty;
        protected string album = string.Empty;

        protected bool isAlbumModified;

        protected bool isYearEditable;
        protected string origYear = string.Empty;
        protected string year = string.Empty;

        protected bool isYearModified;

        protected bool isFileNameEditable;
        protected string origFileName = string.Empty;
        protected string origFileExt = string.Empty;
        protected string fileName = string.Empty;

        protected bool isFileNameModified;

        protected bool isGenreEditable;
        protected string origGenre = string.Empty;
        protected string genre = string.Empty;

        protected bool isGenreModified;

        #endregion
    }


}
