using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using jData.wishlist;
using ManagedInterfaces;
using log4net;
using BelsaTra.Utils;
using TaskDialogInterop;

namespace IxroVex
{
	/// <summary>
	/// An entry on the left-hand menu to identify one wish store and its fulfillment state
	/// </summary>
	public class WishlistItem : BindableObject
	{
		string wishlistName;
		int wishesCount;
		int currentlyRecordedCount;
		int wishlistRecordingCount;
		bool isSelected;
		WishlistState currentState;
		WishlistFulfillmentJobParameters currentFulfillmentJob = new WishlistFulfillmentJobParameters();
		FulfillmentFilesInfo currentFulfillmentFilesInfo = new FulfillmentFilesInfo();
		bool hasSessionPlaylist;
		FulfillingJobType jobLimitType;
		DateTime beginTime;
		DateTime endTime;
		int maxMegabytesOrMinutes;
		int currentMegabytesOrMinutes;
		int dataOrTimeProgressPercent;

		/// <summary>
		/// The wishlists's unique name
		/// </summary>
		public string WishlistName
		{
			get
			{
				return wishlistName;
			}

			set
			{
				SetAndNotify(ref wishlistName, value, "WishlistName", "WishlistNameAndCount");
			}
		}

		public string WishlistNameAndCount
		{
			get
			{
				return string.Format("{0} ({1})", wishlistName, wishesCount);
			}
		}

		/// <summary>
		/// SQL ID for this wishlist server-side
		/// </summary>
		public int ListItemId { get; private set; }

		/// <summary>
		/// jCore unique ID this wishlist is associated with
		/// </summary>
		public string WishlistUID { get; private set; }

		/// <summary>
		/// Number of wishes this wishlist contains
		/// </summary>
		public int WishesCount
		{
			get
			{
				return wishesCount;
			}

			set
			{
				SetAndNotify(ref wishesCount, value, "WishesCount", "WishlistNameAndCount");
			}
		}

		/// <summary>
		/// Number of tracks currently stored in wishlist music store
		/// </summary>
		public int CurrentlyRecordedCount
		{
			get
			{
				return currentlyRecordedCount;
			}

			set
			{
				SetAndNotify(ref currentlyRecordedCount, value, "CurrentlyRecordedCount");
			}
		}

		/// <summary>
		/// Number of tracks currently recording
		/// </summary>
		public int WishlistRecordingCount
		{
			get
			{
				return wishlistRecordingCount;
			}

			set
			{
				SetAndNotify(ref wishlistRecordingCount, value, "WishlistRecordingCount");
			}
		}

		/// <summary>
		/// TRUE: this is wishlist has been selected
		/// </summary>
		public bool IsWishlistItemSelected
		{
			get
			{
				return isSelected;
			}

			set
			{
				SetAndNotify(ref isSelected, value, "IsWishlistItemSelected");
			}
		}

		/// <summary>
		/// Current fulfillment state of this wishlist
		/// </summary>
		public WishlistState CurrentState
		{
			get
			{
				return currentState;
			}

			set
			{
				// Only the derived flags are announced here, so bindings on CurrentState itself
				// get no change notice from this setter.
				SetAndNotify(ref currentState, value, "IsIdle", "IsFulfilling", "IsNotIdle");
			}
		}

		/// <summary>
		/// TRUE: this wishlist is idle
		/// </summary>
		public virtual bool IsIdle
		{
			get
			{
				return currentState == WishlistState.Idle;
			}
		}

		/// <summary>
		/// TRUE: this wishlist is fulfilling (downloading) music
		/// </summary>
		public virtual bool IsFulfilling
		{
			get
			{
				return currentState == WishlistState.Running;
			}
		}

		public virtual bool IsNotIdle
		{
			get
			{
				return currentState != WishlistState.Idle;
			}
		}

		/// <summary>
		/// Parameters of the current fulfillment job for display
		/// </summary>
		public WishlistFulfillmentJobParameters CurrentFulfillmentJob
		{
			get
			{
				return currentFulfillmentJob;
			}
		}

		/// <summary>
		/// True: has a playlist of current session files
		/// </summary>
		public bool HasSessionPlaylist
		{
			get
			{
				return hasSessionPlaylist;
			}

			set
			{
				SetAndNotify(ref hasSessionPlaylist, value, "HasSessionPlaylist");
			}
		}

		/// <summary>
		/// The job limit type of the last fulfillment job
		/// </summary>
		public FulfillingJobType JobLimitType
		{
			get
			{
				return jobLimitType;
			}

			set
			{
				// The derived limit flags are raised only when the value actually changed, since
				// SetAndNotify returns whether it stored a new value.
				if (SetAndNotify(ref jobLimitType, value, "JobLimitType"))
				{
					Notify("UnlimitedFulfilling");
					Notify("IsLimitedFulfillingWithMaxFilesLimit");
					Notify("IsUnlimitedOrLimitedWithFilesCount");
					Notify("IsLimitedFulfillingWithDataAmountOrTimeLimit");
				}
			}
		}

		public bool UnlimitedFulfilling
		{
			get
			{
				return FulfillingJobType.Unlimited == jobLimitType;
			}
		}

		public bool IsLimitedFulfillingWithMaxFilesLimit
		{
			get
			{
				return FulfillingJobType.FilesCount == jobLimitType;
			}
		}

		public bool IsUnlimitedOrLimitedWithFilesCount
		{
			get
			{
				return FulfillingJobType.Unlimited == jobLimitType || FulfillingJobType.FilesCount == jobLimitType;
			}
		}

		public bool IsLimitedFulfillingWithDataAmountOrTimeLimit
		{
			get
			{
				return FulfillingJobType.DataAmount == jobLimitType || FulfillingJobType.EndTime == jobLimitType;
			}
		}

		/// <summary>
		/// Data on how many files are downloading or downloaded correctly
		/// </summary>
		public FulfillmentFilesInfo CurrentFulfillmentFilesInfo
		{
			get
			{
				return currentFulfillmentFilesInfo;
			}

			set
			{
				SetAndNotify(ref currentFulfillmentFilesInfo, value, "CurrentFulfillmentFilesInfo");
			}
		}

		/// <summary>
		/// Maximum megabytes or minutes for this fulfillment job
		/// </summary>
		public int MaxMegabytesOrMinutes
		{
			get
			{
				return maxMegabytesOrMinutes;
			}

			set
			{
				SetAndNotify(ref maxMegabytesOrMinutes, value, "MaxMegabytesOrMinutes");
			}
		}

		/// <summary>
		/// Currently downloaded megabytes or minutes for this fulfillment job
		/// </summary>
		public int CurrentMegabytesOrMinutes
		{
			get
			{
				return currentMegabytesOrMinutes;
			}

			set
			{
				SetAndNotify(ref currentMegabytesOrMinutes, value, "CurrentMegabytesOrMinutes");
			}
		}

		/// <summary>
		/// Call to update time-remaining progress during download
		/// </summary>
		public void updateTimeBasedValues()
		{
			if(FulfillingJobType.EndTime == JobLimitType)
			{
				// Minutes are truncated toward zero, so a job from 10:00 to 11:30 gives a maximum
				// of 90 and a job shorter than one minute gives 0, which makes the percent 0.
				MaxMegabytesOrMinutes = (int)(endTime - beginTime).TotalMinutes;
				// Uses local wall-clock time against the parsed begin time, so this only advances
				// when called again; it can exceed the maximum once the end time has passed.
				CurrentMegabytesOrMinutes = (int)(DateTime.Now - beginTime).TotalMinutes;

				updateDataOrTimeProgressPercent();
			}
		}

		public void updateDataOrTimeProgressPercent()
		{
			// Integer division truncates, e.g. 45 of 90 gives 50 and 89 of 90 gives 98; a maximum
			// of zero or below yields 0 instead of dividing by zero. The result is not clamped, so
			// it can go above 100.
			DataOrTimeProgressPercent = (MaxMegabytesOrMinutes > 0) ? CurrentMegabytesOrMinutes * 100 / MaxMegabytesOrMinutes : 0;
		}

		/// <summary>
		/// Combined progress of data amount or time for progress bars
		/// </summary>
		public int DataOrTimeProgressPercent
		{
			get
			{
				return dataOrTimeProgressPercent;
			}
			protected set
			{
				SetAndNotify(ref dataOrTimeProgressPercent, value, "DataOrTimeProgressPercent");
			}
		}

		/// <summary>
		/// Create a new, local wishlist with specific information
		/// </summary>
		/// <param name="name">Wishlist unique name</param>
		/// <param name="dataCount">Wishes count</param>
		public WishlistItem(string name, int dataCount, string wishlistUid, int listItemId)
		{
			WishlistName = name;
			WishlistUID = wishlistUid;
			WishesCount = dataCount;
			ListItemId = listItemId;
		}

		/// <summary>
		/// Create a new wishlist item from downloaded server data
		/// </summary>
		/// <param name="serverData"></param>
		public WishlistItem(jData.wishlist.Wishlist serverData, string clientUID)
		{
			updateWishlistItem(serverData, clientUID);
		}

		bool hasAtLeastOneArtistWish;

		/// <summary>
		/// True if there is at least one artist wish inside this wishlist
		/// </summary>
		public bool HasAtLeastOneArtistWish
		{
			get
			{
				return hasAtLeastOneArtistWish;
			}

			set
			{
				SetAndNotify(ref hasAtLeastOneArtistWish, value, "HasAtLeastOneArtistWish");
			}
		}

		/// <summary>
		/// Placeholder item used for the "create new" button
		/// </summary>
		public static WishlistItem ButtonItem_CreateNew = new WishlistItem("CREATE_NEW_BUTTON", 0, "NO_UID", -1);

		/// <summary>
		/// TRUE: this item is used for buttons instead of wL items
		/// </summary>
		/// <returns></returns>
		public bool isButton()
		{
			// Identity comparison against the shared placeholder, so a separate item built with
			// the same placeholder values is not treated as a button.
			return this == ButtonItem_CreateNew;
		}

		/// <summary>
		/// Action to call when a wl is done fulfilling
		/// </summary>
		public static Action<string, WishlistFulfillmentReason> actionOnFulfilledWishlist = null;

		/// <summary>
		/// On a WL's fulfillment going to completion through anything other than user decision
		/// </summary>
		/// <param name="reason">Why Fulfillment has ended</param>
		void onFulfilled(WishlistFulfillmentReason reason)
		{
			if (null != actionOnFulfilledWishlist)
			{
				// The callback is queued on the UI dispatcher at Loaded priority, so it runs after
				// the current update pass rather than inside it; WishlistName is read when it
				// runs, not when queued.
				UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(delegate ()
				{
					actionOnFulfilledWishlist(WishlistName, reason);
				}));
			}
		}

		/// <summary>
		/// Update this wishlist with fulfillment client values from the server provided by jCore
		/// </summary>
		/// <param name="info">One clientUID's data from a fulfilling clients' server response</param>
		void updateWishlistState(ClientForDisplay info)
		{
			// No matching client entry or no state means this client is not fulfilling this
			// wishlist, so every progress field is reset to its idle default.
			if (null == info || null == info.fulfillmentState)
			{
				//This WishlistItem isn't doing anything on this client
				CurrentlyRecordedCount = 0;
				WishlistRecordingCount = 0;
				CurrentState = WishlistState.Idle;
				JobLimitType = FulfillingJobType.Unlimited;
				CurrentFulfillmentFilesInfo = new FulfillmentFilesInfo();
				return;
			}

			//Set downloaded count from server
			CurrentlyRecordedCount = info.fulfillmentState.numFulfilledInJob;
			WishlistRecordingCount = info.fulfillmentState.numCurrentlyRecordingInJob;
			// The state is updated before the job data and progress so the Running check in the
			// state switch still sees the previous state.
			updateCurrentFulfillingState(info.fulfillmentState);
			if (null != info.fulfillmentJob)
			{
				updateCurrentFulfillmentJobData(info.fulfillmentJob);
			}

			//Update job size or time information
			FulfillmentJob.PerFulfillmentSessionLimits sessionLimits = (null != info.fulfillmentJob && null != info.fulfillmentJob.perFulfillmentSessionLimits) ? info.fulfillmentJob.perFulfillmentSessionLimits : null;
			updateJobProgress(sessionLimits, info.fulfillmentState);

			//Notify of new counter state
			this.CurrentFulfillmentFilesInfo = new FulfillmentFilesInfo(info.fulfillmentState);
		}

		/// <summary>
		/// Pending Flag to indicate that a fulfillment ended by saying NO to user-choice.
		/// </summary>
		public bool StoppedWithCompleteOnGoingFiles
		{
			private get;
			set;
		}

		/// <summary>
		/// Given a fulfillment state string from the server, this function updates the fulfilling state of this Wishlist
		/// </summary>
		/// <param name="fst"></param>
		void updateCurrentFulfillingState(FulfillmentState fst)
		{
			switch (fst.state)
			{
			case FulfillmentState.State.pending:
			case FulfillmentState.State.waiting:
				CurrentState = WishlistState.Running;
				break;
			case FulfillmentState.State.stoppedUserRecoverable:
				CurrentState = WishlistState.Running;
				break;
			case FulfillmentState.State.stoppedLimitReached:
				// The completion callback fires only on a transition out of Running, so repeated
				// server updates reporting the same stopped state do not notify twice.
				if (WishlistState.Running == CurrentState)
				{
					if (FulfillmentState.FulfilledReason.total == fst.fulfilledReason)
					{
						onFulfilled(WishlistFulfillmentReason.Fulfilled);
					}
					else
					{
						onFulfilled(WishlistFulfillmentReason.ReachedLimit);
					}
				}
				// Every stopped state ends as Completed, never Idle; Idle comes only from a
				// missing client entry.
				CurrentState = WishlistState.Completed;
				break;
			case FulfillmentState.State.stoppedExhausted:
				if (WishlistState.Running == CurrentState)
				{
					onFulfilled(WishlistFulfillmentReason.Exhausted);
				}
				CurrentState = WishlistState.Completed;
				break;
			case FulfillmentState.State.stoppedUser:
				// A user stop is reported only when the pending flag was set, and the flag is
				// cleared so the next user stop is silent unless set again.
				if (WishlistState.Running == CurrentState && StoppedWithCompleteOnGoingFiles)
				{
					onFulfilled(WishlistFulfillmentReason.Stopped);
					StoppedWithCompleteOnGoingFiles = false;
				}
				CurrentState = WishlistState.Completed;
				break;
			// Unknown states leave CurrentState as it was.
			default:
				//Ignore for now
				break;
			}
		}

		void updateJobProgress(FulfillmentJob.PerFulfillmentSessionLimits sessionLimits, FulfillmentState fst)
		{
			var _log = LogManager.GetLogger("Wishlists");

			if (null != sessionLimits && sessionLimits.limitType == "sizeOfFilesAdded")
			{

				// A missing or non-positive size is logged and leaves the previous limit type and
				// values in place.
				if (!(sessionLimits.sizeOfFilesAdded != null && sessionLimits.sizeOfFilesAdded > 0))
				{
					_log.Error("ERROR in perFulfillmentSessionLimits: invalid perFulfillmentSessionLimits.sizeOfFilesAdded");
				}
				else
				{
					JobLimitType = FulfillingJobType.DataAmount;
					MaxMegabytesOrMinutes = (int)sessionLimits.sizeOfFilesAdded;
					CurrentMegabytesOrMinutes = fst.sizeFulfilledInJob;
					updateDataOrTimeProgressPercent();
				}
			}
			else if (null != sessionLimits && sessionLimits.limitType == "endTime")
			{
				// Both times must parse; if either fails nothing is changed apart from the log
				// entry.
				DateTime endtime = new DateTime(), start = new DateTime();
				bool success = false;

				//Handle string to DateTime errors
				try
				{
					success = true;
					if (!DateTime.TryParse(sessionLimits.time, out endtime) || !DateTime.TryParse(fst.lastFulfillmentStart, out start))
					{
						success = false;
					}
				}
				catch
				{
					success = false;
				}

				if (success)
				{
					JobLimitType = FulfillingJobType.EndTime;
					this.endTime = endtime;
					this.beginTime = start;
					// JobLimitType is set first because updateTimeBasedValues only acts for
					// EndTime jobs.
					updateTimeBasedValues();
				}
				else
				{
					_log.Error("ERROR in perFulfillmentSessionLimits: invalid perFulfillmentSessionLimits.time or fulfillmentState.lastFulfillmentStart");
				}
			}
			else if ("unlimited" == fst.numToBefulfilledInJob)
			{
				JobLimitType = FulfillingJobType.Unlimited;
			}
			else
			{
				JobLimitType = FulfillingJobType.FilesCount;
			}
		}

		void updateCurrentFulfillmentJobData(FulfillmentJob fj)
		{
			//Set types
			CurrentFulfillmentJob.AudioOrVideoFiles = (String.Compare(fj.av, "audio") == 0);

			//Wishlist Targets
			if (null != fj.perWishedConceptTargetLimits)
			{
				int ret = -1;
				// TryParse writes 0 on failure, so an unparsable or missing value shows as "0",
				// not as empty; the -1 check only catches a literal "-1".
				int.TryParse(fj.perWishedConceptTargetLimits.maxVersionsPerTrack, out ret);
				CurrentFulfillmentJob.MaxVersionsPerTrack = ret != -1 ? ret.ToString() : string.Empty;

				ret = -1;
				int.TryParse(fj.perWishedConceptTargetLimits.maxTracksPerArtist, out ret);
				CurrentFulfillmentJob.MaxTracksPerArtist = ret != -1 ? ret.ToString() : string.Empty;

				CurrentFulfillmentJob.CountingMusicCollection = String.Compare(fj.perWishedConceptTargetLimits.limitTargetType, "collectionCounts") == 0;

				if (fj.perWishedConceptTargetLimits.strategyArtistWishes == "tophits")
				{
					CurrentFulfillmentJob.ArtistWishesSelection = ArtistWishesSelectionType.TopHitsOnly;
				}
				else if (fj.perWishedConceptTargetLimits.strategyArtistWishes == "wellknown")
				{
					CurrentFulfillmentJob.ArtistWishesSelection = ArtistWishesSelectionType.WellKnownTracks;
				}
				else if (fj.perWishedConceptTargetLimits.strategyArtistWishes == "discography")
				{
					CurrentFulfillmentJob.ArtistWishesSelection = ArtistWishesSelectionType.CompleteOfficialDiscography;
				}
				else
				{
					CurrentFulfillmentJob.ArtistWishesSelection = ArtistWishesSelectionType.LoadEverything;
				}
			}

			// A source is enabled simply by its section being present in the job.
			CurrentFulfillmentJob.UseRadioSource = null != fj.recordRadio;
			CurrentFulfillmentJob.UseSearchMusicSource = null != fj.downloadPortal;
		}

		/// <summary>
		/// Update this wishlist object from a server Wishlist object
		/// </summary>
		/// <param name="newData">Server Wishlist object</param>
		public void updateWishlistItem(jData.wishlist.Wishlist newData, string clientUID)
		{
			//Name
			WishlistName = newData.name;

			//Wish count
			WishesCount = newData.numWishes;

			//UID
			WishlistUID = newData.wishlistUID;

			//ID
			ListItemId = newData.itemID;

			//Detect fulfillment state
			ClientForDisplay fc = null;
			if (null != newData.fulfillingClients)
			{
				fc = newData.fulfillingClients.Where(info => info.clientUID == clientUID).FirstOrDefault();
			}

			updateWishlistState(fc);
		}
	}
}
