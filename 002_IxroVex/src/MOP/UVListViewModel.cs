using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ManagedInterfaces;



namespace MOP
{
    //
    // proposed view model for each item
    //

    public class UVItemInfo : BindableObject
    {
        // these attributes is defined by the MAE common data model
        // using property getter and setter is the most efficient in the GUI, since it guarantees no loops in the data binding process
        // since we are a VAB application mixing native code (file system access, file access, file properties access) as well as 
        // the high level view models, it wouldn't be possible to call this code automatically without having some additional level between
        
        protected MediaType mediaType;
        protected bool isMusic = true;                      // display or not the Artist and Song Title (there are such ComBoxes for the other views, otherwise, normal)
        protected string moTabType = String.Empty;          // actually the type of the main item, for example UVEssenceType.UVET_MAIN_SONGS, UVEssenceType.UVET_MAIN_FOLDERS, etc.
        protected string maeType = String.Empty;            // will be all_folders (aka noContentMAE), all_songs (aka songContentMAE), all_database_visible_folders etc
        
        // strings - or might be have to be DataValue instances
        protected string title = String.Empty;
        protected string pureTitle = String.Empty;
        protected string titleSuffix = String.Empty;
        protected string artist = String.Empty;
        protected string albumArtist = String.Empty;
        protected string album = String.Empty;
        protected string year = String.Empty;
        protected string trackNumber = String.Empty;
        protected string genre = String.Empty;
        protected string songDuration = String.Empty;
        protected string recordingTime = String.Empty;
        protected string resolution = String.Empty;
        protected string bitrate = String.Empty;
        protected string size = String.Empty;
        protected string path = String.Empty;
        protected string fileName = String.Empty;
        protected string format = String.Empty;
        protected string source = String.Empty;
        protected string movieActors = String.Empty;
        protected string movieDirectors = String.Empty;
        protected string movieProducers = String.Empty;
        protected string movieWriters = String.Empty;
        protected string movieStudio = String.Empty;
        protected string tvShow = String.Empty;
        protected string tvSeasonNumber = String.Empty;
        protected string tvEpisodeNumber = String.Empty;
        protected string tvNetworkName = String.Empty;

        public MediaType MediaType { get { return mediaType; } set { SetAndNotify(ref mediaType, value); } }
        public bool IsMusic { get { return isMusic; } set { SetAndNotify(ref isMusic, value); } } // display or not the Artist and Song Title (there are such ComBoxes for the other views, otherwise, normal)
        public string MoTabType { get { return moTabType; } set { SetAndNotify(ref moTabType, value); } }    // actually type of the main item, for example main_songs, main_folders, etc.
        public string MaeType { get { return maeType; } set { SetAndNotify(ref maeType, value); } } // will be all_folders (aka noContentMAE), all_songs (aka songContentMAE), all_database_visible_folders etc

        // presentation attributes
        public string Title { get { return title; } set { SetAndNotify(ref title, value); } }
        public string PureTitle { get { return pureTitle; } set { SetAndNotify(ref pureTitle, value); } }
        public string TitleSuffix { get { return titleSuffix; } set { SetAndNotify(ref titleSuffix, value); } }
        public string Artist { get { return artist; } set { SetAndNotify(ref artist, value); } }
        public string AlbumArtist { get { return albumArtist; } set { SetAndNotify(ref albumArtist, value); } }
        public string Album { get { return album; } set { SetAndNotify(ref album, value); } }
        public string Year { get { return year; } set { SetAndNotify(ref year, value); } }
        public string TrackNumber { get { return trackNumber; } set { SetAndNotify(ref trackNumber, value); } }
        public string Genre { get { return genre; } set { SetAndNotify(ref genre, value); } }
        public string SongDuration { get { return songDuration; } set { SetAndNotify(ref songDuration, value); } }
        public string RecordingTime { get { return recordingTime; } set { SetAndNotify(ref recordingTime, value); } }
        public string Resolution { get { return resolution; } set { SetAndNotify(ref resolution, value); } }
        public string Bitrate { get { return bitrate; } set { SetAndNotify(ref bitrate, value); } }
        public string Size { get { return size; } set { SetAndNotify(ref size, value); } }
        public string Path { get { return path; } set { SetAndNotify(ref path, value); } }
        public string FileName { get { return fileName; } set { SetAndNotify(ref fileName, value); } }
        public string Format { get { return format; } set { SetAndNotify(ref format, value); } }
        public string Source { get { return source; } set { SetAndNotify(ref source, value); } }
        public string MovieActors { get { return movieActors; } set { SetAndNotify(ref movieActors, value); } }      // movies
        public string MovieDirectors { get { return movieDirectors; } set { SetAndNotify(ref movieDirectors, value); } }
        public string MovieProducers { get { return movieProducers; } set { SetAndNotify(ref movieProducers, value); } }
        public string MovieWriters { get { return movieWriters; } set { SetAndNotify(ref movieWriters, value); } }
        public string MovieStudio { get { return movieStudio; } set { SetAndNotify(ref movieStudio, value); } }
        public string TvShow { get { return tvShow; } set { SetAndNotify(ref tvShow, value); } }                    // TV show
        public string TvSeasonNumber { get { return tvSeasonNumber; } set { SetAndNotify(ref tvSeasonNumber, value); } }
        public string TvEpisodeNumber { get { return tvEpisodeNumber; } set { SetAndNotify(ref tvEpisodeNumber, value); } }
        public string TvNetworkName { get { return tvNetworkName; } set { SetAndNotify(ref tvNetworkName, value); } }
    }

    public class UVItemViewModel : SolneTor.ItemDisplayData
    {
        public enum ItemTemplateType
        {
            NormalItem,
            HeaderItem,
            ImageItem,
            MaeAudioVideoCategoryItem,     // there will be specialized templates for each of these
            MaeMainCategoryItem,
            MaeCategoryItem,
            ListSeparator
        };

        // optimization
        public IntPtr uvItemNative;

        // view model, not part of the MAE data model
        protected ItemTemplateType itemTemplate = ItemTemplateType.NormalItem;

        protected bool hasRequestedImages = false;                          // == UVEssence.UVE_HAS_ACTIVE_REQUEST
        protected ObservableCollection<string> images;

        // the MAE data model itself - must be native
        // data model is made up of 3 parts: 
        // 1. mandatory information as UVEssenceType, UVAppStates, UVElementTypes, parent, childs, isInside (implemented in C++, accessible via WEBEncrustationData interface and just kept in the native counterpart of our managed view model)
        // 2. variable attributes supporting the presentation (arrays of UVAttrs on the C++ counterpart - here the UVAttr is kept in ItemInfo itself.
        // 3. favorites attributrs, lookup for duplicates attributes etc. - we will have to keep it in the native side as well

        // UVEssenceType type - already defined, not part of the MAE data model but very useful when determining the data template
        // e.g. if MAE Essence is UVET_MAIN_SONGS, we will need different templates, than if UVET_OTHER_GENRES, UVET_MAE_AUDIO_VIDEO_CATEGORY, etc.
        protected UVItemType uvType;                                              // is this MND_PARENT_FAV, MND_COLLECTION_NODE, MND_SONG, MND_MOVIE, MND_ALBUM

        private bool? isChecked = false;                                          // matches MND_SELECTED attribute
        protected string uuid = String.Empty;                                       // matches MND_UUID attribute
        protected int ownFilesCount;                                                // MND_OWN_SONGS
        protected int foreignFilesCount;                                            // MND_FOREIGN_SONGS
        protected ItemTypes type;                                                   // MND_TYPE - this is something temp

        // this simulates the UVAttrs attributes
        protected UVItemInfo itemInfo = new UVItemInfo();

        // update flags required by the DataExchanger
        protected ItemActions action = ItemActions.None;                            // MND_ACTION
        protected string text = String.Empty;                                       // MND_TEXT
        protected string searchText = String.Empty;                                 // MND_SEARCH_TEXT
        protected QualityTypes quality = QualityTypes.Normal;                         // MND_QUALITY
        protected ItemTextColorType textColorType = ItemTextColorType.ColorTextOwnCollItem;    // white in MOP, blue in VAB, orange for missing files (new term)
        protected bool taggingRequired;                                             // file tagging required
        protected string infoColumnText = String.Empty;
        protected bool hasDuplicates = false;                                       // MND_NUM_DUPLICATES - has duplicates?
        protected string duplicatesCount = String.Empty;                            // MND_DUP_TOTAL, MND_DUP_VISIBLE
        protected string duplicatesVisibleCount = String.Empty;                     // MND_DUP_TOTAL, MND_DUP_VISIBLE
        protected bool isDuplicateVisible = false;                                  // MND_VISIBLE     - is duplicate visible flag
        protected bool isDuplicateDeleted = false;                                  // MND_DELETED     - is duplicate deleted flag
        protected string qualityScore = String.Empty;                               // MND_QUALITY_SCORE
        private SolneTor.SourceType itemSourceType;                             // MND_MEDIA_TYPE - what's the source of this item? know source, local, cloud, etc.

        // tree structure kept in the UI model, not the underlying MAE data model
        protected UVItemViewModel parent = null;
        protected UVItemListViewModel parentList = null;
        protected UVItemListViewModel children = null;

        protected bool isExpanded = false;

        protected int alternationIndex = 0;

        private readonly object imagesLock = new object();

        #region Inplace editable version
        protected InplaceEditableUVItemViewModel editableItem = new InplaceEditableUVItemViewModel();
        #endregion

        #region Image right click context menu routed event
        public static readonly RoutedEvent ImagesChangedEvent = EventManager.RegisterRoutedEvent("ImagesChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(UVItemViewModel));
        #endregion

        public UVItemViewModel()
            : base()
        {
            // Type is still the default here, so the switch below sees only the default enum
            // value; later Type changes update IsEditInDialogEnabled and hasVideoContent.
            HasMultiImages = false;
            IsEditable = true;          // snapshot 768

            // ItemDisplayData overrides (VNP)
            this.ActionsExecutor = MOP_ItemDisplayActionsExecutor;

            switch (Type)
            {
                case ItemTypes.VideoMusicFile:      //	no downloaded songs anymore, possibly need to remove...
                case ItemTypes.VideoSearchResult:
                case ItemTypes.VideoDownloading:
                case ItemTypes.SourceCaptureVideo:
                    this.hasVideoContent = true;
                    break;
                default:
                    break;                          // audio & others and not supported types
            }

            isEditInDialogEnabled = TypeAllowsEditInDialog(Type);
        }

        public void setParent(UVItemViewModel parent, UVItemListViewModel parentList)
        {
            this.parent = parent;
            this.parentList = parentList;
        }

        // view model - only the view model should care about the template it uses
        public ItemTemplateType ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                // The three Is...Item flags are raised only when the template really changed.
                if (SetAndNotify(ref itemTemplate, value))
                {
                    Notify("IsNormalItem");
                    Notify("IsHeaderItem");
                    Notify("IsImageItem");
                }
            }
        }

        public bool IsNormalItem
        {
            get { return itemTemplate == ItemTemplateType.NormalItem; }
        }

        public bool IsHeaderItem
        {
            get { return itemTemplate == ItemTemplateType.HeaderItem; }
            // Setting false falls back to NormalItem even when the template was a different kind.
            set { ItemTemplate = value ? ItemTemplateType.HeaderItem : ItemTemplateType.NormalItem; }
        }

        public bool IsImageItem
        {
            get { return itemTemplate == ItemTemplateType.ImageItem; }
            set { ItemTemplate = value ? ItemTemplateType.ImageItem : ItemTemplateType.NormalItem; }
        }

        // attributes  - will operate as normal ViewModel attributes, based on protected fields, getters and setters
        public UVItemInfo ItemInfo
        {
            get { return itemInfo; }
        }

        // this is a view model specific attribute, which is set in the DataSyncManager
        // I could define a separate view model, similar to UVItemViewModel, but with IsEmpty == true
        // the logic inside becomes the same, so I don't want to go further with code currently, but just remain with this simple property...ized
        
        public bool IsEmpty{ get; set; }

        public bool HasMultiImages { get; set; }    // uv_has_multi_image

        /// <summary>
        /// Read and written under imagesLock because image requests can be flagged from other
        /// threads.
        /// </summary>
        public bool HasRequestedImages              // UVE_HAS_ACTIVE_REQUEST;
        {
            get { lock (imagesLock) { return hasRequestedImages; } }
            set { lock (imagesLock) { hasRequestedImages = value; } }
        } 

        public void addImage(string path)
        {
            // Null or empty paths are ignored, so every stored image path is non-empty.
            if (string.IsNullOrEmpty(path))
                return;
            lock (imagesLock)
            {
                // The collection is created lazily, and "Images" plus ImagesChanged fire only on
                // this first creation; later adds are seen through the collection's own change
                // events.
                if (images == null)
                {
                    images = new ObservableCollection<string>();
                    Notify("Images");
                    RaiseEvent(new RoutedEventArgs(ImagesChangedEvent));
                }

                // the order how images appear determines the image priority for display - watch out when we add images directly!
                images.Add(path);
            }
        }

        public string getImage(int idxImage)
        {
            lock (imagesLock)
            {
                // Out-of-range or missing images give an empty string, never an exception.
                if (images != null && idxImage >= 0 && idxImage < images.Count)
                    return images[idxImage];
                else
                    return string.Empty;
            }
        }

        public int getImageCount()
        {
            lock (imagesLock)
                return images != null ? images.Count : 0;
        }

        // images is an obserable collection with additional event handling (just for optimization with the UI)
        // NOTE: I don't know why I added this function here, ... because in the base class this would prevent me in defining a shadow image property
        protected System.Collections.ObjectModel.ObservableCollection<string> getImages()
        {
            lock (imagesLock)
                return images;
        }

        public virtual System.Collections.ObjectModel.ObservableCollection<string> Images
        {
            get { return getImages(); }
        }

        public string Image
        {
            // The lock is re-entrant on the same thread, so taking it again in getImage is fine.
            get { lock (imagesLock) { return getImage(0); } }
        }

        public event RoutedEventHandler ImagesChanged
        {
            add { AddEventHandler(ImagesChangedEvent, value); }
            remove { RemoveEventHandler(ImagesChangedEvent, value); }
        }

        public UVItemType UVType
        {
            get { return uvType; }
            set { SetAndNotify(ref uvType, value); }
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set { SetAndNotify(ref isChecked, value); }
        }

        public string UUID
        {
            get { return uuid; }
            set { SetAndNotify(ref uuid, value); }
        }

        public int OwnFilesCount
        {
            get { return ownFilesCount; }
            set { SetAndNotify(ref ownFilesCount, value); }
        }

        public int ForeignFilesCount
        {
            get { return foreignFilesCount; }
            set { SetAndNotify(ref foreignFilesCount, value); }
        }

        /// <summary>
        /// Search results and downloads cannot be edited in a dialog; all other types can.
        /// </summary>
        public static bool TypeAllowsEditInDialog(ItemTypes itemType)
        {
            switch (itemType)
            {
                case ItemTypes.AudioSearchResult:
                case ItemTypes.VideoSearchResult:
                case ItemTypes.AudioDownloading:
                case ItemTypes.VideoDownloading:
                    return false;
                default:
                    return true;
            }
        }

        private static bool TypeHasVideoContent(ItemTypes itemType)
        {
            switch (itemType)
            {
                case ItemTypes.VideoMusicFile:
                case ItemTypes.VideoSearchResult:
                case ItemTypes.VideoDownloading:
                case ItemTypes.SourceCaptureVideo:
                    return true;
                default:
                    return false;
            }
        }

        // update flags required by the DataExchanger
        public ItemTypes Type{ get { return type; } set
        {
            SetAndNotify(ref type, value);
            // Keeps IsEditInDialogEnabled in step with each Type change.
            IsEditInDialogEnabled = TypeAllowsEditInDialog( type);
            hasVideoContent = TypeHasVideoContent(type);
        }}

        public ItemActions Action{ get { return action; } set { SetAndNotify(ref action, value); }}
		public string Text{ get { return text; } set { SetAndNotify(ref text, value); }}
		public string SearchText{ get { return searchText; } set { SetAndNotify(ref searchText, value); }}
        /// <summary>
        /// IsReviewed is true only when Quality is Reviewed.
        /// </summary>
        public virtual QualityTypes Quality { get { return quality; } set { SetAndNotify(ref quality, value); IsReviewed = (Quality == QualityTypes.Reviewed); } }
        public virtual string QualityToolTip { get { return String.Empty; } }
        public virtual ItemTextColorType TextColorType { get { return textColorType; } set { SetAndNotify(ref textColorType, value); } }
        public bool TaggingRequired{ get { return taggingRequired; } set { SetAndNotify(ref taggingRequired, value); }}
        public string InfoColumnText { get { return infoColumnText; } set { SetAndNotify(ref infoColumnText, value); } }
        public bool HasDuplicates { get { return hasDuplicates; } set { SetAndNotify(ref hasDuplicates, value); } }
        public string DuplicatesCount { get { return duplicatesCount; } set { SetAndNotify(ref duplicatesCount, value); } }
        public string DuplicatesVisibleCount { get { return duplicatesVisibleCount; } set { SetAndNotify(ref duplicatesVisibleCount, value); } }
        public bool IsDuplicateVisible { get { return isDuplicateVisible; } set { SetAndNotify(ref isDuplicateVisible, value); } }
        public bool IsDuplicateDeleted { get { return isDuplicateDeleted; } set { SetAndNotify(ref isDuplicateDeleted, value); } }
		public string QualityScore{ get { return qualityScore; } set { SetAndNotify(ref qualityScore, value); }}
        public SolneTor.SourceType ItemSourceType { get { return itemSourceType; } set { SetAndNotify(ref itemSourceType, value); } }

        public void update()
        {
            // the only issue here is the text color - well, maybe we are just too lazy...
            ItemTextColorType tct = TextColorType;
            // Reads the property and writes it back only on a difference, so an override of
            // TextColorType can push its value into the field and notify.
            if (textColorType != tct)
                TextColorType = tct;
        }

        // the wrapper functions have to be broken, since they were used to test the performance (it's just an affordable GUI performance issue)
        // however, the view model functions have to precompute the attributes capabilities after the attributes are initialized
        // the implementation is different to the UVItemViewModel, since that required these primitive getters at the time call...

        // former "wrapper" level
        public bool IsAllItem
        {
            // allgenres, alloenrs, allmaefoldercategories...
            get { return uvType == UVItemType.AllGenres || uvType == UVItemType.AllArtists || uvType == UVItemType.AllAlbums || uvType == UVItemType.AllMaeCategories; }
        }

        public bool IsOtherItem
        {
            // allgenres, alloenrs, allmaefoldercategories...
            get { return uvType == UVItemType.OtherGenres || uvType == UVItemType.OtherArtists || uvType == UVItemType.OtherAlbums || uvType == UVItemType.OtherMaeCategories; }
        }

        public bool IsAllOrOtherItem
        {
            get { return IsAllItem || IsOtherItem; }
        }

        public bool IsGenre
        {
            get { return uvType == UVItemType.Genre || uvType == UVItemType.OtherGenres; }
        }

        public bool IsAllGenres
        {
            get { return uvType == UVItemType.AllGenres; }
        }

        public bool IsGenreOrAllGenres
        {
            get { return uvType == UVItemType.Genre || uvType == UVItemType.OtherGenres || uvType == UVItemType.AllGenres; }
        }

        public bool IsArtist
        {
            get { return uvType == UVItemType.Artist || uvType == UVItemType.OtherArtists; }
        }

        public bool IsAlbum
        {
            get { return uvType == UVItemType.Album || uvType == UVItemType.OtherAlbums; }
        }

        public bool IsDir
        {
            get { return uvType == UVItemType.Dir; }
        }

        public bool IsMaeAudioVideoCategory
        {
            get { return uvType == UVItemType.MaeAudioVideoCategory; }
        }

        public bool IsMaeMainCategory
        {
            get { return uvType == UVItemType.MaeMainCategory; }
        }

        public bool IsMaeCategory
        {
            get { return uvType == UVItemType.MaeCategory || uvType == UVItemType.OtherMaeCategories; }
        }

        public bool IsFile
        {
            get { return uvType == UVItemType.File; }
        }

        public bool IsText
        {
            get { return uvType == UVItemType.Text; }
        }

        public bool IsInplaceFile
        {
            get { return uvType == UVItemType.InplaceFile; }
        }

        public bool IsSearchResult
        {
            get { return uvType == UVItemType.SearchResult; }
        }

        public bool IsOfflineFile
        {
            get { return uvType == UVItemType.OfflineFile; }
        }

        public bool IsNonLocalizableObject
        {
            get { return uvType == UVItemType.NonLocalizableObject; }
        }

        public bool IsSource
        {
            get { return uvType == UVItemType.Source; }
        }

        /// <summary>
        /// Only file-like items show the item image.
        /// </summary>
        public bool IsMoItemImageVisible
        {
            get { return IsFile || IsInplaceFile || IsSearchResult || IsOfflineFile || IsNonLocalizableObject; }
        }



        // the part with the tree structure kept in the view model and not the data model
        public UVItemViewModel Parent
        {
            get { return parent; }
        }

        public UVItemListViewModel ParentList
        {
            get { return parentList; }
        }

        public UVItemListViewModel Children
        {
            get
            {
                // Created on first access, so Children is never null and reading it allocates an
                // empty list.
                if (children == null)
                    children = new UVItemListViewModel(this);
                return children;
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded != value)
                {
                    isExpanded = value;
                    Notify("IsExpanded");
                    // Re-applies the current index to raise a notification after the expand state
                    // changes.
                    AlternationIndex = this.alternationIndex;
                    // Expanding propagates up the parent chain so an expanded node is always
                    // visible; collapsing does not propagate.
                    if (isExpanded && parent != null)
                        parent.IsExpanded = true;
                }
            }
        }

        public int AlternationIndex
        {
            get { return alternationIndex; }
            // Stored as 0 or 1 only; for example 5 becomes 1. Negative input gives -1.
            set { alternationIndex = value % 2; Notify("AlternationIndex"); }
        }

        public override string PlayerDisplayName
        {
            get
            {
                // same implementation as the original VNP
                return Text;
            }

            // Setting the name is ignored; it always reflects Text.
            set
            {
                // maybe we don't want to pass this, since Text can be updated from other threads and this is the only way we can enforce layouting and notification...
            }
        }


        #region Inplace editable version

        public InplaceEditableUVItemViewModel EditableItem
        {
            get { return editableItem; }
            set { SetAndNotify(ref editableItem, value); }
        }

        #endregion
    }


    //
    // lightweight extension to the standard ObservableCollection without the .NET notification overhead
    //

    public class UVItemListViewModel : ObservableCollection<UVItemViewModel>
    {
        private UVItemViewModel parent;                 // direct access - wherever we should no set this parameter - for optimization and lighter code

        protected bool isInplaceEditMode = false;
        protected bool posponeRefresh = false;

        public UVItemListViewModel()
            : base()
        {
        }

        public UVItemListViewModel(UVItemViewModel parent)
            : base()
        {
            this.parent = parent;
        }

        /// <summary>
        /// Hides the base Insert and Add with no-ops, so items go in only through insert, add or
        /// the child helpers below.
        /// </summary>
        protected new void Insert(int index, UVItemViewModel itemVM)
        {
        }

        protected new void Add(UVItemViewModel itemVM)
        {
        }

        public void insert(int index, UVItemViewModel itemVM)
        {
            base.Insert(index, itemVM);
        }

        public void insertChild(int index, UVItemViewModel itemVM)
        {
            // this particular sets the parent for all items in the collection, and not for the first child only!
            itemVM.setParent(parent, this);

            insert(index, itemVM);
        }

        public void add(UVItemViewModel itemVM)
        {
            insert(Count, itemVM);
        }

        public void addChild(UVItemViewModel itemVM)
        {
            // this particular sets the parent for all items in the collection, and not for the first child only!
            insertChild(Count, itemVM);
        }

        public void insert(UVItemViewModel itemVM, UVItemViewModel prevVM)
        {
            // A missing or null prevVM appends at the end; otherwise the item goes right after
            // prevVM.
            int index = -1;
            if (prevVM != null)
            {
                index = IndexOf(prevVM);
                if (index != -1)
                    index++;
            }
            if (index == -1)
                index = Count;
            insertChild(index, itemVM);
        }

        public void updateAlternationIndex()
        {
            // requuires alternationIndex to be cached so that we don't use more resources
            // this works only with fixed heigh values...
            if (Count > 0)
                this[0].AlternationIndex = 0;
        }

        public void update()
        {
            // the only issue here is the text color - well, maybe we are just too lazy...
            foreach (UVItemViewModel itemVM in this)
            {
                itemVM.update();
                // Children is never null, so this always recurses and creates empty child lists on
                // the way.
                if (itemVM.Children != null)
                    itemVM.Children.update();
            }
        }

        public UVItemListViewModel getTopParentList()
        {
            UVItemListViewModel ul = this;
            // Climbs until a list without owner, the root list.
            while (ul.parent != null)
                ul = ul.parent.ParentList;
            return ul;
        }

        public UVItemViewModel getFirstAbsoluteItem()
        {
            // search from the root of all nodes
            UVItemListViewModel ul = getTopParentList();

            // list is empty?
            if (ul.Count <= 0)
                return null;
            return ul[0];
        }

        /// <summary>
        /// Depth-first, pre-order: children first, then the next sibling, then the next sibling of
        /// an ancestor. A null start begins at the root's first item.
        /// </summary>
        public UVItemViewModel getNextItem(UVItemViewModel startItem)
        {
            if (startItem == null)
                return getFirstAbsoluteItem();

            // test: should we have to go for childs first, or at the end?
            if (startItem.Children.Count > 0)
                return startItem.Children[0];

            UVItemListViewModel ul;
            int index;

            // doesn't have child items - we are on a leaf
            do
            {
                // this is our own list
                ul = startItem.ParentList;

                // no more lists above -> return null
                if (ul == null || ul.Count == 0)
                    return null;

                // which index?
                index = ul.IndexOf(startItem);
                // An item not found in its own list stops the walk with null.
                if (index == -1)
                    return null;

                // the next index
                index++;

                // if the index is inside the array	(we already know the array is not empty)
                if (index < ul.Count)
                    return ul[index];

                // no we are no longer inside the array, and we have to go up
                startItem = startItem.Parent;
            }
            while (startItem != null);

            // definitely the first item, since it's the first fron all lists... -- if this never happens, we can replace this code with a simple 'return null'
            return getFirstAbsoluteItem();
        }

        #region Some experimental Inplace edit mode implementation and 'find as you type' feature
        // Inplace edit mode includes removing actions, state icons etc. and hiding empty headers

        public bool IsInplaceEditMode
        {
            get { return isInplaceEditMode; }
            set { isInplaceEditMode = value; }
        }

        public bool PosponeRefresh
        {
            get { return posponeRefresh; }
            set { posponeRefresh = value; }
        }

        public UVItemViewModel findNextItemStartingWithStr(UVItemViewModel startItem, string str)
        {
            // currently case-insensitive 'find as you type'
            UVItemViewModel itm = startItem;
            UVItemViewModel stopItem = startItem;
            // Walks forward from startItem and returns the first item whose SearchText starts with
            // str, ignoring case. Null comes back when the walk ends, stalls or gets back to
            // startItem; startItem is never returned. An empty str matches the next item.
            do
            {
                UVItemViewModel nxtItm = getNextItem(itm);

                // we have found nothing - no imore items are available after this item
                if (nxtItm == null)
                    return null;

                // circular referencing - we are currently on this item, but looking for the next one to go
                if (nxtItm == itm)
                    return null;

                // return to the beginning - nothing has been found
                if (nxtItm == stopItem)
                    return null;
                if (stopItem == null)
                    stopItem = nxtItm;

                // next item
                itm = nxtItm;
            }
            while (!itm.SearchText.StartsWith(str, StringComparison.CurrentCultureIgnoreCase));

            // we have found an item, which matches the search (yeah !)
            return itm;
        }
        #endregion
    }

    //
    // wrapper ListViewModel for the GUI
    //

    public class UVListViewModel : BindableObject
    {
        protected UVItemListViewModel items = new UVItemListViewModel();
        protected UVItemListViewModel imageItems = new UVItemListViewModel();
        protected UVItemListViewModel richItems = new UVItemListViewModel();
        
        protected MoView viewType;
        protected int firstVisibleIndex;
        /// <summary>
        /// The default value is a UVItemListViewModel, but the setter accepts any IList.
        /// </summary>
        protected IList selectedItems = new UVItemListViewModel();   // selectedItems is of type IList but is bound to UVItemListViewModel for faster access
        protected ViewDisplayType displayType;
        protected bool hasCheckBoxes;
        protected bool hasInfoColumn;
        protected bool hasNormalItemsIcons = true;    // HasColumnState
        protected bool hasTitleSuffixInfo = true;
        protected bool hasHeaderItemsIcons = true;

        public UVListViewModel(MoView viewType, MoUIStateViewModel uiState)
        {
            this.viewType = viewType;
            this.UIState = uiState;
        }

        public MoView ViewType
        {
            get { return viewType; }
        }

        // This is an MoUIStateViewModel for the MOP, not an MoUIState
        public MoUIStateViewModel UIState
        {
            get; private set;
        }

		public UVItemListViewModel Items
        {
            get { return items; }
            set { SetAndNotify(ref items, value); }
        }

		public UVItemListViewModel ImageItems
        {
            get { return imageItems; }
            set { SetAndNotify(ref imageItems, value); }
        }

		public UVItemListViewModel RichItems
        {
            get { return richItems; }
            set { SetAndNotify(ref richItems, value); }
        }

        public IList SelectedItems
        {
            get
            {
                return selectedItems;
            }
            set
            {
                SetAndNotify(ref selectedItems, value);
            }
        }

        public int FirstVisibleIndex
        {
            get
            {
                return firstVisibleIndex;
            }
            set
            {
                SetAndNotify(ref firstVisibleIndex, value);
            }
        }

        public ViewDisplayType DisplayType
        {
            get
            {
                return displayType;
            }

            set
            {
                SetAndNotify(ref displayType, value);
            }
        }

        public bool HasCheckBoxes
        {
            get
            {
                return hasCheckBoxes;
            }

            set
            {
                SetAndNotify(ref hasCheckBoxes, value);
            }
        }

        public bool HasNormalItemsIcons
        {
            get { return hasNormalItemsIcons; }
            set { SetAndNotify(ref hasNormalItemsIcons, value); }
        }

        public bool HasTitleSuffixInfo
        {
            get { return hasTitleSuffixInfo; }
            set { SetAndNotify(ref hasTitleSuffixInfo, value); }
        }

        public bool HasHeaderItemsIcons
        {
            // Header icons are always hidden in the RichList display, whatever was set, but a
            // DisplayType change raises no notification for this property.
            get { return hasHeaderItemsIcons && (DisplayType != ViewDisplayType.RichList); }
            set { SetAndNotify(ref hasHeaderItemsIcons, value); }
        }

        public bool HasInfoColumn
        {
            get
            {
                return hasInfoColumn;
            }

            set
            {
                SetAndNotify(ref hasInfoColumn, value);
            }
        }
    }
}
