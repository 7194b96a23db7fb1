/*
 * Backs a dialog that lists duplicate files. DuplicateFilesViewData holds the items, notifying
 * properties carry the dialog text and button state, and query methods scan the items for
 * visibility, deletion marks and differing tags. Genre and album variety is measured with Distinct
 * and case-insensitive comparers kept in static fields, while album-artist variety is checked item
 * by item. Every query reads DuplicateFilesViewData.Items, so that property must be set before any
 * query runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ManagedInterfaces;

namespace MOP
{
    public class MoDuplicatesDialogViewModel : BindableObject
    {
        /// <summary>
        /// Compares items by one tag column, Album or Genre. For any other column getTag returns
        /// null, so all items compare equal and hash to 0.
        /// </summary>
        protected class TagsComparer : IEqualityComparer<UVItemViewModel>
        {
            private MoColumn tagType;

            public TagsComparer(MoColumn tagType)
            {
                this.tagType = tagType;
            }

            public String getTag(UVItemViewModel itemVM)
            {
                switch (tagType)
                {
                    case MoColumn.Album:
                        return itemVM.ItemInfo.Album;
                    case MoColumn.Genre:
                        return itemVM.ItemInfo.Genre;
                    default:
                        return null;
                }
            }
            #region IEqualityComparer implementation
            public bool Equals(UVItemViewModel itemVM1, UVItemViewModel itemVM2)
            {
                // String.Compare with ignoreCase true uses the current culture, so "Rock" and
                // "rock" are equal. Two null tags are equal, but a null tag and a non-null tag are
                // not.
                return String.Compare(this.getTag(itemVM1), getTag(itemVM2), true) == 0;
            }

            public int GetHashCode(UVItemViewModel itemVM)
            {
                string tag = getTag(itemVM);
                // Hashes with the current culture ignoring case, which matches Equals, so tags
                // that compare equal get equal hashes; every null tag hashes to 0.
                return tag == null ? 0 : StringComparer.CurrentCultureIgnoreCase.GetHashCode(tag);
            }
            #endregion
        }

        protected class GenreComparer : TagsComparer
        {
            public GenreComparer() : base(MoColumn.Genre)
            { }
        }

        protected class AlbumComparer : TagsComparer
        {
            public AlbumComparer() : base(MoColumn.Album)
            { }
        }

        protected string title;
        protected string mainInstruction;
        protected bool areAllSelectedFilesVisible = false;
        protected bool areAllSelectedFilesReviewed = false;
        protected bool areAllSelectedFilesDeleted = false;
        protected bool isToggleDeletedEnabled = false;
        protected bool isCutEnabled = false;
        protected bool isSingleFileSelected = false;
        /// <summary>
        /// Starts as DeleteInvisible until FinishAction is assigned.
        /// </summary>
        protected DuplicatesAction finishAction = DuplicatesAction.DeleteInvisible;
        protected string finishActionText;

        /// <summary>
        /// ItemVM and DuplicateFilesViewData are auto-properties, so assigning them raises no
        /// change notification, unlike Title and the flags.
        /// </summary>
        public UVItemViewModel ItemVM
        {
            get;
            set;
        }

        public UVListViewModel DuplicateFilesViewData
        {
            get;
            set;
        }

        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                SetAndNotify( ref this.title, value, "Title" );
            }
        }

        public string MainInstruction
        {
            get
            {
                return this.mainInstruction;
            }
            set
            {
                SetAndNotify(ref this.mainInstruction, value, "MainInstruction");
            }
        }

        public bool AreAllSelectedFilesVisible
        {
            get
            {
                return this.areAllSelectedFilesVisible;
            }
            set
            {
                SetAndNotify( ref this.areAllSelectedFilesVisible, value, "AreAllSelectedFilesVisible" );
            }
        }

        public bool AreAllSelectedFilesReviewed
        {
            get
            {
                return this.areAllSelectedFilesReviewed;
            }
            set
            {
                SetAndNotify( ref this.areAllSelectedFilesReviewed, value, "AreAllSelectedFilesReviewed" );
            }
        }

        public bool AreAllSelectedFilesDeleted
        {
            get
            {
                return this.areAllSelectedFilesDeleted;
            }
            set
            {
                SetAndNotify( ref this.areAllSelectedFilesDeleted, value, "AreAllSelectedFilesDeleted" );
            }
        }

        public bool IsToggleDeletedEnabled
        {
            get
            {
                return this.isToggleDeletedEnabled;
            }
            set
            {
                SetAndNotify( ref this.isToggleDeletedEnabled, value, "IsToggleDeletedEnabled" );
            }
        }

        public bool IsCutEnabled
        {
            get
            {
                return this.isCutEnabled;
            }
            set
            {
                SetAndNotify( ref this.isCutEnabled, value, "IsCutEnabled" );
            }
        }

        public bool IsSingleFileSelected
        {
            get
            {
                return this.isSingleFileSelected;
            }
            set
            {
                SetAndNotify( ref this.isSingleFileSelected, value, "IsSingleFileSelected" );
            }
        }

        public DuplicatesAction FinishAction
        {
            get
            {
                return this.finishAction;
            }
            set
            {
                SetAndNotify( ref this.finishAction, value, "FinishAction" );
            }
        }

        public string FinishActionText
        {
            get
            {
                return this.finishActionText;
            }
            set
            {
                SetAndNotify( ref this.finishActionText, value, "FinishActionText" );
            }
        }

        public bool ExistCutItems { get; set; }
        public UVItemViewModel ItemCutWithNewPath { get; set; }
        public string NewPathOfCutItem { get; set; }

        /// <summary>
        /// Shared by all instances; each comparer holds only its fixed column and no per-dialog
        /// state.
        /// </summary>
        private static GenreComparer genreComparer = new GenreComparer();
        private static AlbumComparer albumComparer = new AlbumComparer();

        /// <summary>
        /// Clears only the three cut-related properties; text, flags and DuplicateFilesViewData are
        /// left as they are.
        /// </summary>
        public void reset()
        {
            this.ExistCutItems = false;
            this.ItemCutWithNewPath = null;
            this.NewPathOfCutItem = null;
        }

        public bool existVisibleItem()
        {
            // True if any item is visible; an empty list gives false.
            return this.DuplicateFilesViewData.Items.FirstOrDefault( itemVM => itemVM.IsDuplicateVisible ) != null;
        }

        public bool existInvisibleNotDeletedItem()
        {
            // Looks for an item that is neither visible nor marked deleted.
            return this.DuplicateFilesViewData.Items.FirstOrDefault(itemVM => !itemVM.IsDuplicateVisible && !itemVM.IsDuplicateDeleted) != null;
        }

        public List<UVItemViewModel> getVisibleItems()
        {
            return this.DuplicateFilesViewData.Items.Where( itemVM => itemVM.IsDuplicateVisible ).ToList();
        }

        public bool areAllItemsDeleted()
        {
            // Also true for an empty list, since no undeleted item is found.
            return this.DuplicateFilesViewData.Items.FirstOrDefault( itemVM => !itemVM.IsDuplicateDeleted ) == null;
        }

        public int getMarkedToBeDeletedItemsCount()
        {
            return this.DuplicateFilesViewData.Items.Count( itemVM => itemVM.IsDuplicateDeleted );
        }

        public bool existMoreGenres()
        {
            // Example: genres "Rock", "rock" and "Jazz" give two distinct groups, so the result is
            // true; a single item, or items whose genres differ only in case, give false.
            return this.DuplicateFilesViewData.Items.Distinct(genreComparer).Count() > 1;
        }

        public bool existMoreAlbums()
        {
            // Works the same way as existMoreGenres, using the Album tag.
            return this.DuplicateFilesViewData.Items.Distinct(albumComparer).Count() > 1;
        }

        public bool existMoreAlbumArtists()
        {
            // Does not compare items with each other: it is true if any single item's Artist
            // differs from that item's own AlbumArtist. CompareTo is culture-sensitive and
            // case-sensitive, so "abba" against "ABBA" counts as different, and a null Artist
            // throws here.
            return this.DuplicateFilesViewData.Items.FirstOrDefault( itemVM => itemVM.ItemInfo.Artist.CompareTo( itemVM.ItemInfo.AlbumArtist ) != 0 ) != null;
        }
    }
}
