/*
 * Holds the bindable state of the current playlist view: its items, the selection, the item being
 * edited, and the flags, texts and options for the toolbar buttons, filters, sorting and duplicate
 * handling. Nearly every property follows one pattern. The setter stores the value and raises a
 * change notification through the inherited Notify or SetAndNotify. The hand-written setters skip
 * Notify when the value is unchanged. The class computes almost nothing itself, so a value reaches
 * listeners only when it is assigned through its property. The mini player list, UI state and
 * common filter references are plain auto-properties that raise no notification.
 */
using ManagedInterfaces;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MOP
{
	public class CurrentPlaylistDataModel : BindableObject
	{

		public IMiniPlayerGUIList MiniPlayerGUIList { get; set; }
		public MoUIStateViewModel UIState { get; set; }
		public MopCommonFiltersViewModel MopCommonFilters { get; set; }
        
		/// <summary>
		/// Starts as an empty collection, so bindings see a non-null list before anything is
		/// assigned.
		/// </summary>
		ObservableCollection<object> itemsList = new ObservableCollection<object>();
		public ObservableCollection<object> ItemsList
		{
			get { return itemsList; }
			// Replacing the collection raises ItemsList even when the same instance is assigned
			// again. Additions and removals inside the collection are reported by the
			// ObservableCollection itself, not by this setter.
			set
			{
				itemsList = value;
				Notify("ItemsList");
			}
		}

		/// <summary>
		/// Builds a new array from the current items on every read through LINQ ToArray. The array
		/// is a snapshot, so later additions to or removals from ItemsList do not appear in it.
		/// </summary>
		public object[] ItemsListAsArray
		{
			get { return itemsList.ToArray(); }
		}

		/// <summary>
		/// Starts at -1 until a position is assigned, and the setter notifies only when the
		/// position actually changes.
		/// </summary>
		int firstSelectedPosition = -1;
		public int FirstSelectedPosition
		{
			set
			{
				if (firstSelectedPosition != value)
				{
					firstSelectedPosition = value;
					Notify("FirstSelectedPosition");
				}
			}

			get { return firstSelectedPosition; }
			
		}

		List<MiniPlayerItem> selectedItems = new List<MiniPlayerItem>();
		public List<MiniPlayerItem> SelectedItems
		{
			get { return selectedItems; }
			// Replacing this list raises no notification, and neither do additions or removals on
			// the plain List, so nothing bound to SelectedItems is told of selection changes.
			set
			{
				selectedItems = value;
			}
		}


		public IntPtr PlaylistBehaviourNative;

		InplaceEditableItemDataModel editableItem;
		public InplaceEditableItemDataModel EditableItem
		{
			set
			{
				editableItem = value;
				Notify("EditableItem");
			}

			get { return editableItem; }
		}

		/// <summary>
		/// Reports an edit as running only when an editable item exists, it wraps an original item,
		/// and that item's IsEditItemMode is true. The &amp;&amp; chain short-circuits, so a
		/// missing item yields false instead of throwing.
		/// </summary>
		public bool isEditItemInProgress()
		{
			return (EditableItem != null && EditableItem.OrigMiniPlayerBaseItem != null && EditableItem.OrigMiniPlayerBaseItem.IsEditItemMode);
		}

		// Appearance. --------------------------------------------------------------

		string emptyListText;
		public string EmptyListText
		{
			get
			{
				return emptyListText;
			}
			set
			{
				// String inequality compares content, so assigning an equal text raises no
				// notification. The same holds for the other string properties below.
				if (emptyListText != value)
				{
					emptyListText = value;
					Notify("EmptyListText");
				}
			}
		}

		/// <summary>
		/// Defaults to GroupPL. Enum values compare by value, so reassigning the current type stays
		/// silent.
		/// </summary>
		PlaylistItemTypes currentPlaylistType = PlaylistItemTypes.GroupPL;
		public PlaylistItemTypes CurrentPlaylistType
		{
			get
			{
				return currentPlaylistType;
			}
			set
			{
				if (currentPlaylistType != value)
				{
					currentPlaylistType = value;
					Notify("CurrentPlaylistType");
				}
			}
		}

		string currentPlaylistName;
		public string CurrentPlaylistName
		{
			get
			{
				return currentPlaylistName;
			}
			set
			{
				if (currentPlaylistName != value)
				{
					currentPlaylistName = value;
					Notify("CurrentPlaylistName");
				}
			}
		}

		/// <summary>
		/// Defaults to true, while IsRichViewAllowed defaults to false. The two are separate
		/// values, and setting one does not change the other.
		/// </summary>
		bool isRichView = true;
		public bool IsRichView
		{
			set
			{
				if (isRichView != value)
				{
					isRichView = value;
					Notify("IsRichView");
				}
			}

			get { return isRichView; }
		}

		bool isRichViewAllowed;
		public bool IsRichViewAllowed
		{
			set
			{
				// SetAndNotify is inherited from BindableObject and receives the field by
				// reference so that it can write the new value into it.
				SetAndNotify(ref isRichViewAllowed, value, "IsRichViewAllowed");
			}

			get { return isRichViewAllowed; }
		}


		bool isHideDuplicatesAllowed;
		public bool IsHideDuplicatesAllowed
		{
			set
			{
				SetAndNotify(ref isHideDuplicatesAllowed, value, "IsHideDuplicatesAllowed");
			}

			get { return isHideDuplicatesAllowed; }
		}

		bool isCombineDuplicatesEnabled;
		public bool IsCombineDuplicatesEnabled
		{
			set
			{
				SetAndNotify(ref isCombineDuplicatesEnabled, value, "IsCombineDuplicatesEnabled");
			}

			get { return isCombineDuplicatesEnabled; }
		}

		DuplicatesRecodingDate duplicatesRecodingDateOption = DuplicatesRecodingDate.RecordingDateBest;
		public DuplicatesRecodingDate DuplicatesRecodingDateOption
		{
			set
			{
				if (duplicatesRecodingDateOption != value)
				{
					duplicatesRecodingDateOption = value;
					Notify("DuplicatesRecodingDateOption");
				}
			}

			get { return duplicatesRecodingDateOption; }
		}

		/// <summary>
		/// Defaults to SortByTimeDesc, just as the duplicates option above defaults to
		/// RecordingDateBest.
		/// </summary>
		PlaylistSort currentSort = PlaylistSort.SortByTimeDesc;
		public PlaylistSort CurrentSort
		{
			set
			{
				if (currentSort != value)
				{
					currentSort = value;
					Notify("CurrentSort");
				}
			}

			get { return currentSort; }
		}

		/// <summary>
		/// Edit tools start enabled. The delete, remove, append and cut flags below start disabled
		/// because bool fields default to false.
		/// </summary>
		bool isEditToolsEnabled = true;
		public bool IsEditToolsEnabled
		{
			set
			{
				if (isEditToolsEnabled != value)
				{
					isEditToolsEnabled = value;
					Notify("IsEditToolsEnabled");
				}
			}

			get { return isEditToolsEnabled; }
		}

		bool isFilterEnabled;
		public bool IsFilterEnabled
		{
			set
			{
				if (isFilterEnabled != value)
				{
					isFilterEnabled = value;
					Notify("IsFilterEnabled");
				}
			}

			get { return isFilterEnabled; }
		}

		string filterText;
		public string FilterText
		{
			set
			{
				if (filterText != value)
				{
					filterText = value;
					Notify("FilterText");
				}
			}

			get { return filterText; }
		}

		bool isFilterByArtistEnabled;
		public bool IsFilterByArtistEnabled
		{
			set
			{
				if (isFilterByArtistEnabled != value)
				{
					isFilterByArtistEnabled = value;
					Notify("IsFilterByArtistEnabled");
				}
			}

			get { return isFilterByArtistEnabled; }
		}

		string filterByArtistButtonTooltip;
		public string FilterByArtistButtonTooltip
		{
			set
			{
				if (filterByArtistButtonTooltip != value)
				{
					filterByArtistButtonTooltip = value;
					Notify("FilterByArtistButtonTooltip");
				}
			}

			get { return filterByArtistButtonTooltip; }
		}

		bool isDeletePlaylistEnabled;
		public bool IsDeletePlaylistEnabled
		{
			set
			{
				if (isDeletePlaylistEnabled != value)
				{
					isDeletePlaylistEnabled = value;
					Notify("IsDeletePlaylistEnabled");
				}
			}

			get { return isDeletePlaylistEnabled; }
		}

		bool isDeletePlaylistVisible;
		public bool IsDeletePlaylistVisible
		{
			set
			{
				if (isDeletePlaylistVisible != value)
				{
					isDeletePlaylistVisible = value;
					Notify("IsDeletePlaylistVisible");
				}
			}

			get { return isDeletePlaylistVisible; }
		}

		bool isDeleteEnabled;
		public bool IsDeleteEnabled
		{
			set
			{
				if (isDeleteEnabled != value)
				{
					isDeleteEnabled = value;
					Notify("IsDeleteEnabled");
				}
			}

			get { return isDeleteEnabled; }
		}

		bool isDeleteVisible;
		public bool IsDeleteVisible
		{
			set
			{
				if (isDeleteVisible != value)
				{
					isDeleteVisible = value;
					Notify("IsDeleteVisible");
				}
			}

			get { return isDeleteVisible; }
		}

		bool isRemoveFromPlaylistEnabled;
		public bool IsRemoveFromPlaylistEnabled
		{
			set
			{
				if (isRemoveFromPlaylistEnabled != value)
				{
					isRemoveFromPlaylistEnabled = value;
					Notify("IsRemoveFromPlaylistEnabled");
				}
			}

			get { return isRemoveFromPlaylistEnabled; }
		}

		bool isAppendToPlaylistEnabled;
		public bool IsAppendToPlaylistEnabled
		{
			set
			{
				if (isAppendToPlaylistEnabled != value)
				{
					isAppendToPlaylistEnabled = value;
					Notify("IsAppendToPlaylistEnabled");
				}
			}

			get { return isAppendToPlaylistEnabled; }
		}

        string appendToPlaylisttButtonTooltip;
        public string AppendToPlaylisttButtonTooltip
        {
            set
            {
                if (appendToPlaylisttButtonTooltip != value)
                {
                    appendToPlaylisttButtonTooltip = value;
                    Notify("AppendToPlaylisttButtonTooltip");
                }
            }

            get { return appendToPlaylisttButtonTooltip; }
        }
        /// <summary>
        /// Starts true, unlike the append-enabled flag and the delete flags around it.
        /// </summary>
        bool isAppendToBottom = true;
        public bool IsAppendToBottom
        {
            set
            {
                if (isAppendToBottom != value)
                {
                    isAppendToBottom = value;
                    Notify("IsAppendToBottom");
                }
            }

            get { return isAppendToBottom; }
        }
		bool isCutEnabled;
		public bool IsCutEnabled
		{
			set
			{
				if (isCutEnabled != value)
				{
					isCutEnabled = value;
					Notify("IsCutEnabled");
				}
			}

			get { return isCutEnabled; }
		}

		int buttonStateAudioCutter;
		public int ButtonStateAudioCutter
		{
			set
			{
				if (buttonStateAudioCutter != value)
				{
					buttonStateAudioCutter = value;
					Notify("ButtonStateAudioCutter");
				}
			}

			get { return buttonStateAudioCutter; }
		}


		bool playlistViewCtrl_IsAutomaticOn;
		public bool PlaylistViewCtrl_IsAutomaticOn
		{
			set
			{
				if (playlistViewCtrl_IsAutomaticOn != value)
				{
					playlistViewCtrl_IsAutomaticOn = value;
					Notify("PlaylistViewCtrl_IsAutomaticOn");
				}
			}

			get { return playlistViewCtrl_IsAutomaticOn; }
		}

		bool playlistViewCtrl_IsAutomaticEnabled;
		public bool PlaylistViewCtrl_IsAutomaticEnabled
		{
			set
			{
				if (playlistViewCtrl_IsAutomaticEnabled != value)
				{
					playlistViewCtrl_IsAutomaticEnabled = value;
					Notify("PlaylistViewCtrl_IsAutomaticEnabled");
				}
			}

			get { return playlistViewCtrl_IsAutomaticEnabled; }
		}

		protected bool hasCheckBoxes;
		/// <summary>
		/// Virtual with a protected backing field, so a derived model can override the accessors or
		/// write the field directly. A direct write to the field bypasses the change notification.
		/// </summary>
		public virtual bool HasCheckBoxes
		{
			set
			{
				if (hasCheckBoxes != value)
				{
					hasCheckBoxes = value;
					Notify("HasCheckBoxes");
				}
			}
			get { return hasCheckBoxes; }
		}

		protected DropTypes dropType;
		/// <summary>
		/// Same arrangement as HasCheckBoxes: if a subclass writes dropType directly, listeners are
		/// not told.
		/// </summary>
		public virtual DropTypes DropType
		{
			set
			{
				if (dropType != value)
				{
					dropType = value;
					Notify("DropType");
				}
			}
			get { return dropType; }
		}


		BitmapImage defaultAlbumCover;
		public BitmapImage DefaultAlbumCover
		{
			set
			{
				// BitmapImage has no == overload, so this check compares references and only skips
				// reassigning the very same instance.
				if (defaultAlbumCover != value)
				{
					defaultAlbumCover = value;
					Notify("DefaultAlbumCover");
				}
			}
			get
			{
				return defaultAlbumCover;
			}
		}

		protected List<string> selectedUUIDs = new List<string>();
		/// <summary>
		/// Only a getter is exposed, so callers change the selection by editing this list in place.
		/// Such edits raise no notification, and derived classes can also reach the protected
		/// field.
		/// </summary>
		public List<string> SelectedUUIDs
		{
			get { return selectedUUIDs; }
		}
		string statusText;
		public string StatusText
		{
			set
			{
				if (statusText != value)
				{
					statusText = value;
					Notify("StatusText");
				}
			}
			get { return statusText; }
		}
	}
}
