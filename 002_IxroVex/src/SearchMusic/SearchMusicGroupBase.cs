/*
 * Base for expandable groups in search results. Each group holds its own observable list of
 * SearchResultData, is not playable itself and starts unexpanded. Its ID is the list item's item
 * ID. HasMoreAvailable reads the moreAvailable flag directly from a Track or Artist item and is
 * false for any other kind of item.
 */
using IxroVex;
using System.Collections.ObjectModel;
using jData.media;

namespace SearchMusic
{
    public abstract class SearchMusicGroupBase : SearchMusicItemBase 
    {
        bool _isEmptyGroup = false;
        private bool showLessBtnOnSameListItem = false;
        public ObservableCollection<SearchResultData> SearchResults { get; private set; }
        public bool IsWishableAsTrack { get; private set; }

        protected SearchMusicGroupBase(jData.ListItem listItem, bool isWishableAsTrack)
            : base(listItem)
        {
            SearchResults = new ObservableCollection<SearchResultData>();
            IsWishableAsTrack = isWishableAsTrack;
            this.IsPlayable = false;
            this.WasExpanded = false;
        }

        public bool WasExpanded { get; set; }

        public int GroupID
        {
            get
            {
                return ListItemData.itemID;
            }
        }

        /// <summary>
        /// The new modifier hides the settable base property, so code holding the item as
        /// SearchMusicItemBase reads the base value, not this one.
        /// </summary>
        public new bool HasMoreAvailable
        {
            get
            {
                if (ListItemData is Track)
                {
                    return (ListItemData as Track).moreAvailable;
                }
                else if (ListItemData is Artist)
                {
                    return (ListItemData as Artist).moreAvailable;
                }

                return false;
            }
        }

        public bool IsEmptyGroup
        {
            get { return _isEmptyGroup; }
            set { SetAndNotify(ref _isEmptyGroup, value, "IsEmptyGroup"); }
        }

        public bool ShowLessBtnOnSameListItem
        {
            get { return this.showLessBtnOnSameListItem; }
            set 
            {
                // Raises the notification only when the value actually changes.
                if (value != this.showLessBtnOnSameListItem)
                {
                    this.showLessBtnOnSameListItem = value;
                    Notify("ShowLessBtnOnSameListItem");
                }
            }
        }
    }
}
