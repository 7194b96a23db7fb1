/*
 * Holds the podcast tab's view state as bindable properties: the selection, the bottom-button
 * enable flags, the view mode and the media type. Each setter raises change notifications through
 * the base SetAndNotify. Computed properties such as FavoringButtonState, RecordButtonState and
 * the menu-item flags have no field of their own, so the setters of the flags they read also name
 * them in SetAndNotify, letting bound views re-read them. getCurrentParameters turns the current
 * state into the parameter object for a podcast API request.
 */
using IxroVex;
using IxroVex.TormeraServerAPI;
using IxroVex.FavoriteAndProgramAdmin;
using SolneTor;
using jData;
using log4net;
using GlobalPlayer;
using ManagedInterfaces;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Podcast
{
	public class PodcastDataModel : BroadcastViewDataModel
	{
		private bool isAutoUpdateSuspended;

		private PodcastItem selectedPodcastItem;

		// Bottom buttons state

		private bool isFavoringEnabled;
		private bool isUnfavoringEnabled;
		private bool isStartRecordingEnabled;
		private bool isRecordAsAudioEnabled;
		private bool isStopRecordingEnabled;
		private bool isSubscribeAllowed;
		private bool isUnsubscribeAllowed;
		private bool isStartPlayingEnabled;
		private bool isStopPlayingEnabled;

		// GUI states

		private bool isPodcastDetailView;

		private bool isTwoColumnsViewOn;

		// Data model for Podcast Data
		private PodcastItem podcastDetailView_Podcast;

		private List<PodcastGUIItemBase> selectedGUIItems = new List<PodcastGUIItemBase>();

		/// <summary>
		/// The new list differs from the field's initial instance, so the SelectedGUIItems setter
		/// runs and derives SelectedPodcastItem. The media type then starts as all.
		/// </summary>
		public PodcastDataModel()
		{
			SelectedGUIItems = new List<PodcastGUIItemBase>();
			SelectedPodcastItem = null;

			CurrentMediaType = (int)PodcastMediaType.all;
		}

		public bool IsAutoUpdateSuspended
		{
			get
			{
				return isAutoUpdateSuspended;
			}

			set
			{
				SetAndNotify(ref isAutoUpdateSuspended, value, "IsAutoUpdateSuspended");
			}
		}

		public List<PodcastGUIItemBase> SelectedGUIItems
		{
			get { return selectedGUIItems; }

			set
			{
				// A null value or the same list instance is ignored, so changing the current list
				// in place does not update SelectedPodcastItem. A new list makes its first
				// PodcastItem, or null when it holds none, the selected podcast.
				if (value != null && selectedGUIItems != value)
				{
					selectedGUIItems = value;
					SelectedPodcastItem = selectedGUIItems.OfType<PodcastItem>().FirstOrDefault();
				}
			}
		}
		public bool IsMenuItemShowAllEpisodesEnabled
		{
			get
			{
				return SelectedPodcastItem != null && SelectedPodcastItem.ShowFolgenButton;
			}
		}
		public bool IsMenuItemShareOnFacebookEnabled
		{
			get
			{
				if (SelectedPodcastItem != null)
					return true;

				return false;
			}
		}
		public PodcastItem SelectedPodcastItem
		{
			get
			{
				return selectedPodcastItem;
			}

			set
			{
				// The two menu-item flags are computed from this value, so they are notified
				// together with it.
				SetAndNotify(ref selectedPodcastItem, value, "SelectedPodcastItem", "IsMenuItemShareOnFacebookEnabled", "IsMenuItemShowAllEpisodesEnabled");
			}
		}


		public bool IsFavoringEnabled
		{
			get
			{
				return isFavoringEnabled;
			}

			set
			{
				// IsFavoringButtonEnabled and FavoringButtonState read both favoring flags, so
				// each flag's setter notifies them.
				SetAndNotify(ref isFavoringEnabled, value, "IsFavoringEnabled", "IsFavoringButtonEnabled", "FavoringButtonState");
			}
		}
		public bool IsUnfavoringEnabled
		{
			get
			{
				return isUnfavoringEnabled;
			}

			set
			{
				SetAndNotify(ref isUnfavoringEnabled, value, "IsUnfavoringEnabled", "IsFavoringButtonEnabled", "FavoringButtonState");
			}
		}
		public bool IsFavoringButtonEnabled
		{
			get
			{
				return IsFavoringEnabled || IsUnfavoringEnabled;
			}
		}
		public int FavoringButtonState
		{
			get
			{
				// UNFAVORING is shown only when unfavoring alone is allowed. With both flags true,
				// or both false, the state stays FAVORING.
				if (IsUnfavoringEnabled && !IsFavoringEnabled)
					return (int)ProgramDB.BottomFavoriteState.UNFAVORING;

				return (int)ProgramDB.BottomFavoriteState.FAVORING;
			}
		}

		public bool IsStartRecordingEnabled
		{
			get
			{
				return isStartRecordingEnabled;
			}

			set
			{
				// IsRecordButtonEnabled and RecordButtonState are computed from the start and stop
				// flags, so both setters notify them.
				SetAndNotify(ref isStartRecordingEnabled, value, "IsStartRecordingEnabled", "IsRecordButtonEnabled", "RecordButtonState");
			}
		}
		public bool IsRecordAsAudioEnabled
		{
			get
			{
				return isRecordAsAudioEnabled;
			}

			set
			{
				SetAndNotify(ref isRecordAsAudioEnabled, value, "IsRecordAsAudioEnabled");
			}
		}
		public bool IsStopRecordingEnabled
		{
			get
			{
				return isStopRecordingEnabled;
			}

			set
			{
				SetAndNotify(ref isStopRecordingEnabled, value, "IsStopRecordingEnabled", "IsRecordButtonEnabled", "RecordButtonState");
			}
		}
		public bool IsRecordButtonEnabled
		{
			get
			{
				return IsStopRecordingEnabled || IsStartRecordingEnabled;
			}
		}
		public RecordButtonStateType RecordButtonState
		{
			get
			{
				// Stop appears only when stopping is enabled and starting is not. For example,
				// with both enabled the button shows Start.
				return IsStopRecordingEnabled && !IsStartRecordingEnabled ? RecordButtonStateType.Stop : RecordButtonStateType.Start;
			}
		}
		// SUBSCRIBER STUFF
		public bool IsSubscribeAllowed
		{
			get
			{
				return isSubscribeAllowed;
			}

			set
			{
				SetAndNotify(ref isSubscribeAllowed, value, "IsSubscribeAllowed");
			}
		}
		public bool IsUnsubscribeAllowed
		{
			get
			{
				return isUnsubscribeAllowed;
			}

			set
			{
				SetAndNotify(ref isUnsubscribeAllowed, value, "IsUnsubscribeAllowed");
			}
		}

		public bool IsStartPlayingEnabled
		{
			get
			{
				return isStartPlayingEnabled;
			}

			set
			{
				SetAndNotify(ref isStartPlayingEnabled, value, "IsStartPlayingEnabled");
			}
		}
		public bool IsStopPlayingEnabled
		{
			get
			{
				return isStopPlayingEnabled;
			}

			set
			{
				SetAndNotify(ref isStopPlayingEnabled, value, "IsStopPlayingEnabled");
			}
		}


		/* GUI States */
		public bool IsPodcastDetailView
		{
			get
			{
				return isPodcastDetailView;
			}

			set
			{
				SetAndNotify(ref isPodcastDetailView, value, "IsPodcastDetailView");
				// Runs after the notification and keeps the current tiles panel in extra-large
				// tile width exactly while the detail view is shown.
				setUseExtraLargeTileWidthInCurrentPanel();
			}
		}
		protected override void setUseExtraLargeTileWidthInCurrentPanel()
		{
			// Before a tiles panel exists there is nothing to update. The panel picks up the width
			// when this hook runs again.
			if (CurrentTilesItemsPanel != null)
				CurrentTilesItemsPanel.UseExtraLargeTileWidth = IsPodcastDetailView;
		}
		public bool IsTwoColumnsViewOn
		{
			get
			{
				return isTwoColumnsViewOn;
			}

			set
			{
				SetAndNotify(ref isTwoColumnsViewOn, value, "IsTwoColumnsViewOn");
			}
		}


		/// <summary>
		/// Stores a PodcastMediaType value as an int and raises no change notification.
		/// </summary>
		public int CurrentMediaType
		{
			get;
			set;
		}


		/* Class: PodcastDetailView Data to substitute DataContext*/
		public PodcastItem PodcastDetailView_Podcast
		{
			get
			{
				return podcastDetailView_Podcast;
			}

			set
			{
				SetAndNotify(ref podcastDetailView_Podcast, value, "PodcastDetailView_Podcast");
			}
		}


		// request data

		public PodcastAPI_ParametersData getCurrentParameters(bool negateTwoColumnsFlag = false)
		{
			PodcastAPI_ParametersData currentParameters = new PodcastAPI_ParametersData();

			currentParameters.basePath = this.CurrentBasePath;

			// For example, IsTwoColumnsViewOn true with negateTwoColumnsFlag true gives false, so
			// the left side is left out of the request.
			bool includingLeftSide = negateTwoColumnsFlag ? !IsTwoColumnsViewOn : IsTwoColumnsViewOn; // realize XOR with checking both conditions against each other

			if (includingLeftSide)
			{
				// useLeftFilterData is set only in this branch. In the other branch it keeps the
				// object's default value.
				currentParameters.useLeftFilterData = true;
				currentParameters.tilesColumnCount = this.TilesInfo.RowTilesCount_WithoutLeftSide;
			}
			else
				currentParameters.tilesColumnCount = this.TilesInfo.RowTilesCount_IncludingLeftSide;

			// Audio and video pass through. Any other stored number, including all, is sent as
			// all.
			switch (this.CurrentMediaType)
			{
				case (int)PodcastMediaType.audio:
					currentParameters.mediaType = PodcastMediaType.audio;
					break;
				case (int)PodcastMediaType.video:
					currentParameters.mediaType = PodcastMediaType.video;
					break;
				default:
					currentParameters.mediaType = PodcastMediaType.all;
					break;
			}
			currentParameters.query = SearchText;
			return currentParameters;
		}
		// request data
	}
}
