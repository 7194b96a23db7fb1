/*
 * Builds the fulfilment job the server takes from the saved wishlist job settings.
 * getCurrentFulfillmentJobData fills in the format, the per-wish limits, an optional session
 * autostop limit and the two recording sources. It maps the artist-wish selection to a server
 * keyword through strategy.
 */
using System;
using ManagedConfig;
using ManagedInterfaces;
using jData.wishlist;
using Settings = ManagedConfig.WishlistJobSettingsConfig;

namespace Wishlist
{
	/// <summary>
	/// The job settings of the wishlist fulfilment, as the server takes them.
	/// </summary>
	public class WishlistJobSettingsDialogDataModel
	{
		/// <summary>
		/// The job from the saved settings. Video is asked for only where the licence allows
		/// saving as video; the autostop by files count has no form in the server's job and is
		/// left out.
		/// </summary>
		public static object getCurrentFulfillmentJobData(IFeaturesValidator featuresValidator)
		{
			Settings settings = Settings.Instance;
			var job = new FulfillmentJob();
			// A true FormatAudioOrVideo gives audio. A false one gives video only where saving as
			// video is allowed, and audio otherwise.
			job.av = settings.FormatAudioOrVideo || !featuresValidator.isFeatureAllowed(EnumTormeraFeatures.AF_SAVE_AS_VIDEO, false) ? "audio" : "video";
			// maxTracksPerArtist is "unlimited" when the per-artist limit is off. limitTargetType
			// counts files already in the collection or only those this job gets.
			job.perWishedConceptTargetLimits = new FulfillmentJob.PerWishedConceptTargetLimits
			{
				maxVersionsPerTrack = settings.MaximumNumberOfVersionsPerSong.ToString(),
				maxTracksPerArtist = settings.IsMaximumTotalNumberOfFilesPerArtistLimited ? settings.MaximumTotalNumberOfFilesPerArtist.ToString() : "unlimited",
				limitTargetType = settings.CountInExistingVersionsFromMusicCollection ? "collectionCounts" : "jobCounts",
				strategyArtistWishes = strategy(settings.ArtistWishesSelection)
			};
			// With autostop off, or with a limit type not listed below, no session limit is set
			// here.
			if (settings.IsAutostopWishlistFulfillingEnabled)
			{
				switch (settings.AutostopLimitType)
				{
					case Settings.eAutostopLimitType.dataAmount:
						job.perFulfillmentSessionLimits = new FulfillmentJob.PerFulfillmentSessionLimits { limitType = "sizeOfFilesAdded", sizeOfFilesAdded = settings.AutoStopLimitDataAmountMB };
						break;
					case Settings.eAutostopLimitType.duration:
						// A duration becomes an end time counted from now, written with the
						// round-trip "o" format. For example, 90 minutes asked at 14:00 gives
						// 15:30.
						job.perFulfillmentSessionLimits = new FulfillmentJob.PerFulfillmentSessionLimits { limitType = "endTime", time = DateTime.Now.AddMinutes(settings.AutoStopLimitDurationMinutes).ToString("o") };
						break;
					case Settings.eAutostopLimitType.endTime:
						job.perFulfillmentSessionLimits = new FulfillmentJob.PerFulfillmentSessionLimits { limitType = "endTime", time = settings.AutoStopLimitEndTime };
						break;
				}
			}
			// A recording source the user has not enabled is sent as null.
			job.recordRadio = settings.EnableRecordFromRadioStations ? new FulfillmentJob.RecordRadio() : null;
			job.downloadPortal = settings.EnableRecordAudioFromMusicWebsites ? new FulfillmentJob.DownloadPortal() : null;
			return job;
		}

		static string strategy(Settings.eArtistWishesSelectionType selection)
		{
			switch (selection)
			{
				case Settings.eArtistWishesSelectionType.topHitsOnly: return "tophits";
				case Settings.eArtistWishesSelectionType.wellKnownTracks: return "wellknown";
				case Settings.eArtistWishesSelectionType.completeOfficialDiscography: return "discography";
				// Any other selection value falls back to "all".
				default: return "all";
			}
		}
	}
}
