/*
 * Holds the track-filter options for radio and wish ripping as change-notifying properties. The
 * public constructor copies current values from the PostProcessingConfig singleton and from the
 * given IAutoRipConfig. SaveToConfig validates the two length fields and then writes every option
 * back to those same stores. Several options are stored inverted: a filter flag here is the
 * negation of a keep or save flag in the config.
 */
using System.Globalization;
using ManagedConfig;
using ManagedInterfaces;

namespace IxroVex.AutoRipContext
{
	public class RadioAndWishesFilterDataModel : BindableObject
	{
		/// <summary>
		/// Supplies and receives the long-song settings. It stays null when the protected
		/// constructor is used.
		/// </summary>
		private readonly IAutoRipConfig autoRipConfig;
		/// <summary>
		/// Seconds that may be missing from the start of a track; 0 means incomplete tracks are not
		/// kept. The initial 10 applies only until LoadFromConfig runs.
		/// </summary>
		private double missingAmount = 10;
		private bool filterTracksWithUnknownPrecision;
		private bool filterUnknownTracks = true;
		private bool filterDamagedTracks = true;
		private bool filterShortTracks = true;
		/// <summary>
		/// Length limits are kept as text so that SaveToConfig can reject input that does not
		/// parse.
		/// </summary>
		private string minSongLengthInSeconds = string.Empty;
		private bool filterLongTracks = true;
		private string maxSongLengthInMinutes = string.Empty;
		private bool useNegativeFilter;
		private bool overwriteExistingTracksWithBetterOnes;
		private bool filterDuplicatesOfReviewedTracks = true;

		/// <summary>
		/// Loads the config values straight away, so the properties reflect the stored settings as
		/// soon as the object exists.
		/// </summary>
		public RadioAndWishesFilterDataModel(IAutoRipConfig autoRipConfig, bool isCalledFromOptions)
		{
			this.autoRipConfig = autoRipConfig;
			this.IsCalledFromOptions = isCalledFromOptions;
			this.LoadFromConfig();
		}

		protected RadioAndWishesFilterDataModel()
		{
		}

		//if tab called from main window -- includes UI elements, not available when the tab called from options window
		public bool IsCalledFromOptions { get; protected set; }

		public double MissingAmount
		{
			get { return missingAmount; }
			// SetAndNotify stores the value and raises the change notification for the named
			// property; all the properties below follow the same pattern.
			set { SetAndNotify(ref missingAmount, value, nameof(MissingAmount)); }
		}

		public bool FilterTracksWithUnknownPrecision
		{
			get { return filterTracksWithUnknownPrecision; }
			set { SetAndNotify(ref filterTracksWithUnknownPrecision, value, nameof(FilterTracksWithUnknownPrecision)); }
		}

		public bool FilterUnknownTracks
		{
			get { return filterUnknownTracks; }
			set { SetAndNotify(ref filterUnknownTracks, value, nameof(FilterUnknownTracks)); }
		}

		public bool FilterDamagedTracks
		{
			get { return filterDamagedTracks; }
			set { SetAndNotify(ref filterDamagedTracks, value, nameof(FilterDamagedTracks)); }
		}

		public bool FilterShortTracks
		{
			get { return filterShortTracks; }
			set { SetAndNotify(ref filterShortTracks, value, nameof(FilterShortTracks)); }
		}

		public string MinSongLengthInSeconds
		{
			get { return minSongLengthInSeconds; }
			set { SetAndNotify(ref minSongLengthInSeconds, value, nameof(MinSongLengthInSeconds)); }
		}

		public bool FilterLongTracks
		{
			get { return filterLongTracks; }
			set { SetAndNotify(ref filterLongTracks, value, nameof(FilterLongTracks)); }
		}

		public string MaxSongLengthInMinutes
		{
			get { return maxSongLengthInMinutes; }
			set { SetAndNotify(ref maxSongLengthInMinutes, value, nameof(MaxSongLengthInMinutes)); }
		}

		public bool UseNegativeFilter
		{
			get { return useNegativeFilter; }
			set { SetAndNotify(ref useNegativeFilter, value, nameof(UseNegativeFilter)); }
		}

		public bool OverwriteExistingTracksWithBetterOnes
		{
			get { return overwriteExistingTracksWithBetterOnes; }
			set { SetAndNotify(ref overwriteExistingTracksWithBetterOnes, value, nameof(OverwriteExistingTracksWithBetterOnes)); }
		}

		public bool FilterDuplicatesOfReviewedTracks
		{
			get { return filterDuplicatesOfReviewedTracks; }
			set { SetAndNotify(ref filterDuplicatesOfReviewedTracks, value, nameof(FilterDuplicatesOfReviewedTracks)); }
		}

		private void LoadFromConfig()
		{
			// Converts the stored milliseconds to seconds, e.g. 5000 gives 5. When incomplete
			// tracks are not kept, the amount shows as 0.
			MissingAmount = PostProcessingConfig.Instance.KeepIncompleteTracks
				? PostProcessingConfig.Instance.IncompleteTracksMaxBeginMissingMillisec / 1000
				: 0;

			FilterTracksWithUnknownPrecision = !PostProcessingConfig.Instance.KeepTracksWhichCouldOnlyRoughlyBeCut;
			FilterUnknownTracks = PostProcessingConfig.Instance.DontSaveUnknownTracks;
			FilterDamagedTracks = !PostProcessingConfig.Instance.SaveDamagedTracks;
			FilterShortTracks = !PostProcessingConfig.Instance.SaveJingles;

			MinSongLengthInSeconds = PostProcessingConfig.Instance.MinSongLength.ToString();

			FilterLongTracks = autoRipConfig.StopStationIfLongSong;
			MaxSongLengthInMinutes = autoRipConfig.MaxSongLengthMinutes.ToString();

			UseNegativeFilter = PostProcessingConfig.Instance.FilterToAvoidArtists;
			OverwriteExistingTracksWithBetterOnes = PostProcessingConfig.Instance.KeepOneBestVersion;
			FilterDuplicatesOfReviewedTracks = PostProcessingConfig.Instance.FilterTheNewCopiesOfReviewed;
		}

		public enum ValidationResult
		{
			Ok,
			TracksLengthLimitError,
			TracksLengthMinGreaterThenMax,
		}

		/// <summary>
		/// Validates first and returns an error before writing anything, so a failed save leaves
		/// both configs unchanged.
		/// </summary>
		public ValidationResult SaveToConfig()
		{
			int minSongLengthInSecondsResult;
			int maxSongLengthInMinutesResult;
			// Both lengths must parse as plain integers in the invariant culture, and an
			// unparsable value fails the whole save.
			if (!int.TryParse(MinSongLengthInSeconds, NumberStyles.Integer, CultureInfo.InvariantCulture, out minSongLengthInSecondsResult)
				|| !int.TryParse(MaxSongLengthInMinutes, NumberStyles.Integer, CultureInfo.InvariantCulture, out maxSongLengthInMinutesResult))
			{
				return ValidationResult.TracksLengthLimitError;
			}
			// Each limit must lie between 1 and 999 in its own unit: seconds for the minimum,
			// minutes for the maximum.
			if (minSongLengthInSecondsResult <= 0 || minSongLengthInSecondsResult >= 1000 || maxSongLengthInMinutesResult <= 0 || maxSongLengthInMinutesResult >= 1000)
			{
				return ValidationResult.TracksLengthLimitError;
			}

			// Compares in seconds. For example, a minimum of 400 s against a maximum of 6 min (360
			// s) is rejected.
			if (minSongLengthInSecondsResult > maxSongLengthInMinutesResult * 60)
			{
				return ValidationResult.TracksLengthMinGreaterThenMax;
			}

			// The cast truncates, so 9.7 becomes 9.
			var missingSec = (int) MissingAmount;
			if (missingSec == 0)
			{
				// Zero turns off keeping incomplete tracks and resets the begin and end limits to
				// 1000 ms and 3000 ms.
				PostProcessingConfig.Instance.KeepIncompleteTracks = false;
				PostProcessingConfig.Instance.IncompleteTracksMaxBeginMissingMillisec = 1000;
				PostProcessingConfig.Instance.IncompleteTracksMaxEndMissingMillisec = 3000;
			}
			else
			{
				PostProcessingConfig.Instance.KeepIncompleteTracks = true;
				PostProcessingConfig.Instance.IncompleteTracksMaxBeginMissingMillisec = missingSec * 1000;
				// The test reads the untruncated field. An amount of 4 sets the end limit to 12000
				// ms, and 9.7 gives 9 × 3 × 1000 = 27000 ms. From 10 upward the end limit is
				// 10000000 ms.
				if (missingAmount < 10)
				{
					PostProcessingConfig.Instance.IncompleteTracksMaxEndMissingMillisec = missingSec * 3 * 1000;
				}
				else
				{
					PostProcessingConfig.Instance.IncompleteTracksMaxEndMissingMillisec = 10000000;
				}
			}

			// The inverted flags are negated back to their keep or save form, mirroring
			// LoadFromConfig.
			PostProcessingConfig.Instance.KeepTracksWhichCouldOnlyRoughlyBeCut = !FilterTracksWithUnknownPrecision;
			PostProcessingConfig.Instance.DontSaveUnknownTracks = FilterUnknownTracks;
			PostProcessingConfig.Instance.SaveDamagedTracks = !FilterDamagedTracks;
			PostProcessingConfig.Instance.SaveJingles = !FilterShortTracks;

			// Only the parsed integers are stored, never the raw text.
			PostProcessingConfig.Instance.MinSongLength = minSongLengthInSecondsResult;
			autoRipConfig.StopStationIfLongSong = FilterLongTracks;
			autoRipConfig.MaxSongLengthMinutes = maxSongLengthInMinutesResult;

			PostProcessingConfig.Instance.FilterToAvoidArtists = UseNegativeFilter;
			PostProcessingConfig.Instance.KeepOneBestVersion = OverwriteExistingTracksWithBetterOnes;
			PostProcessingConfig.Instance.FilterTheNewCopiesOfReviewed = FilterDuplicatesOfReviewedTracks;
			return ValidationResult.Ok;
		}
	}
}
