/*
 * Holds an item being edited in place: five text fields (artist, pure title, title suffix, track
 * number, album), each kept as an original value, a current value and a modified flag. Setting an
 * Orig* property also copies the value into the current field and recomputes the flag. Setting a
 * current property recomputes the flag against the original and calls a virtual *WasSet hook, but
 * only when SetAndNotify reports a change. Subclasses react to edits by overriding those hooks.
 * clear() puts every field back to its starting value through the same setters.
 */
namespace MOP
{
    using System;
    using System.Collections.Generic;

    using ManagedInterfaces;
    using BelsaTra.Utils;

    public class InplaceEditableItemDataModel : BindableObject
    {
        #region Fields

        /// <summary>
        /// A plain field with no change notification; nothing in this class reads it.
        /// </summary>
        protected bool enableNotifications;

        protected MiniPlayerBaseItem origMiniPlayerBaseItem;

        protected List<MiniPlayerItem> childItems;

        /// <summary>
        /// The same starting value that clear() restores.
        /// </summary>
        protected PlaylistSort currentSort = PlaylistSort.SortByTimeDesc;

        protected bool isRichView;

        /// <summary>
        /// The Orig* fields keep the value loaded from the item, and each Is*Modified flag compares
        /// it with the matching current field.
        /// </summary>
        protected string origArtist = String.Empty;
        /// <summary>
        ///             Contains modified Artist (if applicable)
        /// </summary>
        protected string artist = String.Empty;

        protected bool isArtistModified;

        protected string origPureTitle = String.Empty;
        /// <summary>
        /// Contains modified Pure Title (if applicable)
        /// </summary>
        protected string pureTitle = String.Empty;

        protected bool isPureTitleModified;

        protected string origTitleSuffix = String.Empty;
        /// <summary>
        /// Contains modified Title Suffix (if applicable)
        /// </summary>
        protected string titleSuffix = String.Empty;
        private bool isTitleSuffixModified;

        protected string origTrackNumber = String.Empty;
        /// <summary>
        /// Contains modified Track Number (if applicable)
        /// </summary>
        protected string trackNumber = String.Empty;

        protected bool isTrackNumberModified;

        protected string origAlbum = String.Empty;
        /// <summary>
        /// Contains modified Album (if applicable)
        /// </summary>
        protected string album = String.Empty;

        protected bool isAlbumModified;
        #endregion

        /// <summary>
        /// Resets go through the property setters, so change notifications and *WasSet hooks can
        /// fire. For example, a non-empty Artist raises ArtistWasSet(""). For pure title, title
        /// suffix, album and track number, the current value is cleared before the original, so the
        /// later Orig* set finds the current value already empty.
        /// </summary>
        public void clear()
        {
            // Switched off first, before any of the setters below run their hooks.
            this.EnableNotifications = false;
            this.OrigMiniPlayerBaseItem = null;
            this.ChildItems = null;
            this.CurrentSort = PlaylistSort.SortByTimeDesc;
            this.IsRichView = false;
            this.OrigArtist = string.Empty;
            this.Artist = string.Empty;
            this.IsArtistModified = false;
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
        }

        #region Properties
        /// <summary>
        /// Unlike the other properties, this setter raises no notification.
        /// </summary>
        public bool EnableNotifications
        {
            get { return enableNotifications; }
            set { enableNotifications = value; }
        }
        public MiniPlayerBaseItem OrigMiniPlayerBaseItem
        {
            get { return origMiniPlayerBaseItem; }
            set { SetAndNotify(ref origMiniPlayerBaseItem, value, "OrigMiniPlayerBaseItem"); }
        }
        public List<MiniPlayerItem> ChildItems
        {
            get { return childItems; }
            set { SetAndNotify(ref childItems, value, "ChildItems"); }
        }

        public PlaylistSort CurrentSort
        {
            get { return currentSort; }
            set { SetAndNotify(ref currentSort, value, "CurrentSort"); }
        }
        public bool IsRichView
        {
            get { return isRichView; }
            set { SetAndNotify(ref isRichView, value, "IsRichView"); }
        }
        public string OrigArtist
        {
            get { return origArtist; }
            // The flag is recomputed after Artist is assigned because the Artist setter skips its
            // own update when the value is unchanged. Example: orig "A", artist "B", flag true;
            // setting OrigArtist = "B" leaves artist unchanged, and only this line turns the flag
            // false. After this setter the flag is always false.
            set { SetAndNotify(ref origArtist, value, "OrigArtist"); Artist = value; IsArtistModified = (origArtist != artist); }
        }
        public virtual string Artist
        {
            get { return artist; }
            set
            {
                // The modified flag and the hook are updated only when SetAndNotify returns true,
                // so assigning the current value again leaves both untouched.
                if (SetAndNotify(ref artist, value, "Artist"))
                {
                    IsArtistModified = (origArtist != artist);
                    ArtistWasSet(artist);
                }
            }
        }
        /// <summary>
        /// Empty here; an override receives the new artist after the modified flag has already been
        /// updated.
        /// </summary>
        public virtual void ArtistWasSet(string artist)
        {
        }
        public bool IsArtistModified
        {
            get { return isArtistModified; }
            set { SetAndNotify(ref isArtistModified, value, "IsArtistModified"); }
        }
        public string OrigPureTitle
        {
            get { return origPureTitle; }
            // Follows the same pattern as OrigArtist: it copies the value into PureTitle and then
            // recomputes the flag, which ends up false.
            set { SetAndNotify(ref origPureTitle, value, "OrigPureTitle"); PureTitle = value; IsPureTitleModified = (origPureTitle != pureTitle); }
        }
        public string PureTitle
        {
            get { return pureTitle; }
            set
            {
                if (SetAndNotify(ref pureTitle, value, "PureTitle"))
                {
                    IsPureTitleModified = (origPureTitle != pureTitle);
                    PureTitleWasSet(pureTitle);
                }
            }
        }
        public virtual void PureTitleWasSet(string pureTitle)
        {
        }
        public bool IsPureTitleModified
        {
            get { return isPureTitleModified; }
            set { SetAndNotify(ref isPureTitleModified, value, "IsPureTitleModified"); }
        }
        public string OrigTitleSuffix
        {
            get { return origTitleSuffix; }
            // The same pattern as OrigArtist, applied to the title suffix.
            set { SetAndNotify(ref origTitleSuffix, value, "OrigTitleSuffix"); TitleSuffix = value; IsTitleSuffixModified = (origTitleSuffix != titleSuffix); }
        }
        public string TitleSuffix
        {
            get { return titleSuffix; }
            set
            {
                if (SetAndNotify(ref titleSuffix, value, "TitleSuffix"))
                {
                    IsTitleSuffixModified = (OrigTitleSuffix != titleSuffix);
                    TitleSuffixWasSet(titleSuffix);
                }
            }
        }
        public virtual void TitleSuffixWasSet(string titleSuffix)
        {
        }
        public bool IsTitleSuffixModified
        {
            get { return isTitleSuffixModified; }
            // Only this flag has a protected setter, so code outside the class hierarchy can read
            // it but not set it.
            protected set { SetAndNotify(ref isTitleSuffixModified, value, "IsTitleSuffixModified"); }
        }
        public string OrigTrackNumber
        {
            get { return origTrackNumber; }
            // The same pattern as OrigArtist; track numbers are compared as plain strings, so "1"
            // and "01" count as different.
            set { SetAndNotify(ref origTrackNumber, value, "OrigTrackNumber"); TrackNumber = value; IsTrackNumberModified = (origTrackNumber != trackNumber); }
        }
        public string TrackNumber
        {
            get { return trackNumber; }
            set
            {
                if (SetAndNotify(ref trackNumber, value, "TrackNumber"))
                {
                    IsTrackNumberModified = (origTrackNumber != trackNumber);
                    TrackNumberWasSet(trackNumber);
                }
            }
        }
        public virtual void TrackNumberWasSet(string trackNumber)
        {
        }
        public bool IsTrackNumberModified
        {
            get { return isTrackNumberModified; }
            set { SetAndNotify(ref isTrackNumberModified, value, "IsTrackNumberModified"); }
        }
        public string OrigAlbum
        {
            get { return origAlbum; }
            // The same pattern as OrigArtist, applied to the album.
            set { SetAndNotify(ref origAlbum, value, "OrigAlbum"); Album = value; IsAlbumModified = (origAlbum != album); }
        }
        public string Album
        {
            get { return album; }
            set
            {
                if (SetAndNotify(ref album, value, "Album"))
                {
                    IsAlbumModified = (origAlbum != album);
                    AlbumWasSet(album);
                }
            }
        }

        public virtual void AlbumWasSet(string album)
        {
        }
        public bool IsAlbumModified
        {
            get { return isAlbumModified; }
            set { SetAndNotify(ref isAlbumModified, value, "IsAlbumModified"); }
        }
        #endregion
    }
}
