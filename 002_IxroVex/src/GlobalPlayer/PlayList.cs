/*
 * Implements the base play list that turns a selection or a playback event into calls on the
 * global player model and the business logic. Selection flows through
 * applyNewSelectionToItemDisplay. Playback flows through playDisplayItem and playPlayableItem to
 * the item player. Automatic advancing runs through AutoPlayNextItem and playNextItem, which rely
 * on virtual hooks that this base class answers with null. The global CurrentPlayList decides
 * which list may pause or stop playback, and two failure counters plus firstAutoPlayItem bound the
 * chain of automatic skips.
 */
namespace GlobalPlayer
{
	using SolneTor;
	using System;
	using ManagedInterfaces;
	using BelsaTra.BaseServices.DebugUtils;
	using BelsaTra.Utils;

	//============
	//=== List ===
	//============

	public partial class PlayList : BindableObject
	{
		/// <summary>
		/// When both this list and the global current list carry this flag, this list may stop
		/// playback that it did not start.
		/// </summary>
		public bool IS_SINGLE_STATION_PLAYLIST;

		/*
		* HandleTrackEndedNotification
		* Handles whether a playlist should handle ended track notifications from the player or not.
		* If so, attached actions (e.g., play next item) will be executed.
		* This serves to differentiate between callbacks (e.g. PlaylistPanel) which are currently visible and mustcare of the event,
		* and background playlists which must not.
		* !!! DEFAULT value: TRUE !!! - otherwise there would be no automatic play next for new songs which are currently playing
		*/
		public bool HandleTrackEndedNotification { get; set; }

		/*
		* IsTormeraServerList
		* Handles whether a playlist has been delivered by the tormera server
		*/
		public bool IsTormeraServerList { get; set; }

		/*
		* DontSendSelectionChange
		* Handles whether a selection change should be sent to the client in response to a request.
		* This will be used in order to prevent an endless loop.
		*/
		public bool DontSendSelectionChange { get; set; }

		public PlayList()
		{
			HandleTrackEndedNotification = true;
			IsTormeraServerList = false;
			DontSendSelectionChange = false;
		}

		/// <summary>
		/// A null item, or one that is already the current display item, is ignored, so reselecting
		/// does not retrigger the business logic or onDisplayItemSelected.
		/// </summary>
		public void applyNewSelectionToItemDisplay( ItemDisplayData selectedItem )
		{
			using (new ScopedTraceNET("GlobalPlayer.PlayList.applyNewSelectionToItemDisplay"))
			{
				if( selectedItem != null && GlobalItemDisplayDataModel.Instance.CurrentDisplayItem != selectedItem )
				{
					// Server-delivered lists route the change through the server-list path.
					// Multi-selection items are the exception and take the local path, which also
					// refreshes the next and previous buttons.
					if (IsTormeraServerList && !(selectedItem is IxroVex.MultiSelectionItemDisplayData))
					{
						IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.SelectionChange_for_ServerList(selectedItem as IxroVex.LivingItemDisplayData, false, this, null);
					}
					else
					{
						IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.setCurrentDisplayItem(this, selectedItem);
						updateNextAndPrevButtonsState();
					}

					if (onDisplayItemSelected != null)
					{
						onDisplayItemSelected(selectedItem);
					}
				}
			}
		}
		
		/// <summary>
		/// getSelectedObject returns null in this base class, so this overload does nothing unless
		/// a subclass overrides it.
		/// </summary>
		public void applyNewSelectionToItemDisplay()
		{
			using( new ScopedTraceNET( "PlayList.applyNewSelectionToItemDisplay" ) )
			{
				applyNewSelectionToItemDisplay( getSelectedObject() );
			}
		}

		public Action<object> onDisplayItemSelected;

		protected ItemDisplaySetterInterface livingItemSetter;
		public void setLivingItemSetter( ItemDisplaySetterInterface i )
		{
			livingItemSetter = i;
		}

		protected LivingItemIndexHelper livingItemIndexHelper;
		public void setLivingItemIndexHelper( LivingItemIndexHelper i )
		{
			livingItemIndexHelper = i;
		}

		protected ICustomLivePlayer customLivePlayer;

		bool hasAutoPlayNextFeature = false;
		public bool HasAutoPlayNextFeature { set { hasAutoPlayNextFeature = value; } }

		AutoPlayNextCallback autoPlayNextCallback;
		public delegate bool AutoPlayNextCallback();

		public void setAutoPlayNextCallback( AutoPlayNextCallback callback )
		{
			autoPlayNextCallback = callback;
		}

		/// <summary>
		/// A registered callback takes precedence over the HasAutoPlayNextFeature flag.
		/// </summary>
		private bool isAutoPlayNextAllowed()
		{
			if( autoPlayNextCallback != null )
			{
				return autoPlayNextCallback();
			}

			return hasAutoPlayNextFeature ;
		}

		protected bool canPlayPrevious = false;
		public virtual bool CanPlayPrevious
		{
			set
			{
				if( canPlayPrevious != value )
				{
					canPlayPrevious = value;

					Notify( "CanPlayPrevious" );
				}
			}
			get
			{
				return canPlayPrevious;
			}

		}

		protected bool canPlayNext = false;
		public virtual bool CanPlayNext
		{
			set
			{
				if( canPlayNext != value )
				{
					canPlayNext = value;

					Notify( "CanPlayNext" );
				}
			}
			get
			{
				return canPlayNext;

			}
		}

		protected virtual ItemDisplayData getSelectedObject()
		{
			return null;
		}

		public ItemDisplayData getCurrentPlayingItem()
		{
			// Only the list that owns current playback reports a playing item; every other list
			// gets null.
			if( this == GlobalPlayerControlsDataModel.Instance.CurrentPlayList ) 
			{
				return ( GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem.getDisplayItem() ) ;
			}
			else
			{
				return ( null );
			}
		}

		public void playObject( object item, bool popUpVideoWindow )
		{
			playDisplayItem( convertToItemDisplayData( item ), popUpVideoWindow );
		}

		/// <summary>
		/// Counts failed starts in a row; the count is reset on a successful start and whenever
		/// AutoPlayNextItem declines to advance.
		/// </summary>
		private int consecutivePlayStartFailures = 0;
		private const int MAX_ALLOWED_CONSECUTIVE_PLAY_START_FAILURES = 3;

		/// <summary>
		/// Counts tracks in a row that ended with an error, as reported through
		/// onTrackEndedNotification.
		/// </summary>
		private int consecutivePlaybackFailures = 0;
		private const int MAX_ALLOWED_CONSECUTIVE_PLAYBACK_FAILURES = 3;

		protected virtual void playDisplayItem( ItemDisplayData displayItem, bool popUpVideoWindow, bool? next = null )
		{
			if ( displayItem != null )
			{
				bool startedSuccessfully = false;

				PlayableItem item = displayItem.getPlayableItem();
				if (item != null)
				{
					// The in-progress flag stays set while the item player starts, so
					// stopCurrentItem skips its state reset for any stop issued during this call.
					GlobalPlayerControlsDataModel.Instance.IsPlayCommandInProgress = true;

					IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.setCurrentDisplayItem( this, displayItem );
					IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.setCurrentPlayingItemX( this, displayItem );
					
					startedSuccessfully = playPlayableItem(item, popUpVideoWindow, next);

					GlobalPlayerControlsDataModel.Instance.IsPlayCommandInProgress = false;
				}

				// A missing playable item or a failed start moves on to the next item, and the
				// recursion that follows through playNextItem is bounded by the checks in
				// AutoPlayNextItem.
				if (!startedSuccessfully)
				{
					AutoPlayNextItem(popUpVideoWindow);
				}
			}
		}

		/// <summary>
		/// Starts the item directly; unlike playDisplayItem it does not update the current display
		/// or playing item and does not advance on failure, but it still counts start failures.
		/// </summary>
		public bool playItemX(PlayableItem item, bool popUpVideoWindow)
		{
			return (playPlayableItem(item, popUpVideoWindow, null));
		}

		protected bool playPlayableItem(PlayableItem item, bool popUpVideoWindow, bool? next)
		{
			bool startedSuccessfully = GlobalPlayerControlsDataModel.Instance.
				get_ItemPlayer(item).startPlaying(customLivePlayer, item, popUpVideoWindow, this, next);

			if (startedSuccessfully)
			{
				consecutivePlayStartFailures = 0;
				return (true);
			}

			++consecutivePlayStartFailures;

			return (false);
		}

		public void onTrackEndedNotification(bool trackError)
		{
			if (!trackError)
			{
				consecutivePlaybackFailures = 0;
			}
			else
			{
				++consecutivePlaybackFailures;
			}
		}

		private PlayableItem firstAutoPlayItem = null;
		/// <summary>
		/// Advances only while advancing is allowed, no critical operation is running, fewer than
		/// three starts or playbacks in a row have failed, and the chain has not come back to its
		/// first item. For example, after three failed starts in a row the next call is refused.
		/// </summary>
		public bool AutoPlayNextItem( bool popUpVideoWindow )
		{
			//Do this check, otherwise an infinite loop might be the result if all items cause an exception
			//on playPlayableItem.
			if (isAutoPlayNextAllowed()                                                 && 
				(firstAutoPlayItem != GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem)  &&
				 !IxroVex.TormeraStatus.Instance.IsCriticalOperationInProgress          &&
				 consecutivePlaybackFailures < MAX_ALLOWED_CONSECUTIVE_PLAYBACK_FAILURES          &&
				 consecutivePlayStartFailures < MAX_ALLOWED_CONSECUTIVE_PLAY_START_FAILURES)
			{
				// Remembers the item where an automatic-advance chain began, so a list whose items
				// all fail stops once playback wraps back to that item.
				if (firstAutoPlayItem == null)
				{
					firstAutoPlayItem = GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem;
				}

				return (playNextItem(GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem, popUpVideoWindow));
			}

			// Any refusal ends the chain: both counters and the start item are cleared, so the
			// next automatic advance starts fresh.
			consecutivePlayStartFailures = 0;
			consecutivePlaybackFailures = 0;
			firstAutoPlayItem = null;

			return (false);
		}

		public bool playNextItem( PlayableItem currentItem, bool popUpVideoWindow )
		{
			// In connected mode the next playable item is selected and played with next=true;
			// otherwise startPlayNext handles it. Either way, the base hooks return null here,
			// which yields false.
			if ( IxroVex.ItemDisplayAndPlayerBusinessLogic.isConnectedMode() ) 
			{
				ItemDisplayData newSelection = selectNextItem( currentItem, true );
				if ( newSelection != null ) 
				{
					playDisplayItem( newSelection, popUpVideoWindow, true);
					return (true);
				}
			}
			else
			{
				return ( startPlayNext( currentItem, popUpVideoWindow ) != null );
			}

			return (false);
		}

		public void playPreviousItem( PlayableItem currentItem, bool popUpVideoWindow )
		{
			if (IxroVex.ItemDisplayAndPlayerBusinessLogic.isConnectedMode())
			{
				ItemDisplayData newSelection = selectPreviousItem(currentItem, true);
				if (newSelection != null)
				{
					playDisplayItem(newSelection, popUpVideoWindow, false);
				}
			}
			else
			{
				startPlayPrev(currentItem);
			}
		}

		public void stopCurrentItem()
		{
			// The shared stop reset runs only when this list actually stopped something and no
			// play command is in progress, so a stop triggered while a new item is starting leaves
			// the new current item in place.
			if ( stopCurrentItem_dontchangecurrentplayingitem() && !GlobalPlayerControlsDataModel.Instance.IsPlayCommandInProgress)
			{
				IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.setPlayStateToStop();
				IxroVex.ItemDisplayAndPlayerBusinessLogic.Instance.resetCurrentPlayingItemToDisplayItemIfNotPlaying();
				GlobalPlayerControlsDataModel.Instance.IsPlayingVideo = false;
			}
		}

		public bool stopCurrentItem_dontchangecurrentplayingitem()
		{
			// Because && binds tighter than ||, this reads: (both lists are single-station, or
			// this is the current list) and the current item is playing.
			if ((GlobalPlayerControlsDataModel.Instance.CurrentPlayList.IS_SINGLE_STATION_PLAYLIST && IS_SINGLE_STATION_PLAYLIST ||
				GlobalPlayerControlsDataModel.Instance.CurrentPlayList == this) &&
				GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem.IsPlaying )
			{
				// Clearing firstAutoPlayItem ends any automatic-advance chain that is running.
				firstAutoPlayItem = null;

				GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem.IsPlaying = false;
				GlobalPlayerControlsDataModel.Instance.getCurrentItemPlayer().stopPlaying();
				IxroVex.AirplayBusinessLogic.Instance.clearBuffers();
				return true;
			}
			return false;
		}

		public virtual void togglePause()
		{
			// Only the list that owns current playback can pause or resume it.
			if( GlobalPlayerControlsDataModel.Instance.CurrentPlayList == this && GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem.IsPlaying )
			{
				GlobalPlayerControlsDataModel.Instance.getCurrentItemPlayer().pauseOrResumePlaying();
			}
		}

		public virtual void selectCurrentDisplayItem( PlayableItem item )
		{
		}

		public virtual ItemDisplayData selectPreviousItem( PlayableItem currentItem, bool playableOnly )
		{
			return null;
		}

		public virtual ItemDisplayData selectNextItem( PlayableItem currentItem, bool playableOnly )
		{
			return null;
		}

		protected virtual ItemDisplayData startPlayPrev( PlayableItem currentItem )
		{
			return null;
		}
		protected virtual ItemDisplayData startPlayNext( PlayableItem currentItem, bool popUpVideoWindow )
		{
			return null;
		}

		protected bool canShuffle = false;
		public bool CanShuffle
		{
			set
			{
				if( canShuffle != value )
				{
					canShuffle = value;

					Notify( "CanShuffle" );
				}
			}
			get
			{
				return canShuffle;

			}
		}

		public virtual void updateNextAndPrevButtonsStateFromServerResponse( bool next, bool prev )
		{
			CanPlayPrevious = prev;
			CanPlayNext = next;
		}

		/// <summary>
		/// The base class has nothing to navigate, so both buttons are disabled.
		/// </summary>
		public virtual void updateNextAndPrevButtonsState()
		{
			CanPlayPrevious = false;
			CanPlayNext = false;
		}
		
		public virtual bool isEmpty()
		{
			return false;
		}

		/// <summary>
		/// These properties are static, so one live player and one auto-rip player instance are
		/// shared by all play lists.
		/// </summary>
		public static ItemPlayerBase LivePlayerInstance { get; set; }
		public static ItemPlayerBase AutoRipPlayerInstance { get; set; }

		public virtual void selectItemBasedOnUId( string uid ) 
		{
			DontSendSelectionChange = true;
		}

		public void setPlayingItemDisplayToTabListItems( object itemPlay ) 
		{
			// Without a setter registered through setLivingItemSetter, these calls do nothing.
			if ( null != livingItemSetter )
			{
				livingItemSetter.setItemPlay( itemPlay );
			}
		}

		public void setItemDisplayToTabListItems( object itemDisplay )
		{
			if ( null != livingItemSetter )
			{
				livingItemSetter.setItemDisplay( itemDisplay );
			}
		}
	}
}
