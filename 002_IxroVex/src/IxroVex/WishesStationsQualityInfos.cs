/*
 * Holds the radio-station rules a wish fulfillment uses: whether to accept only complete songs
 * and, for MP3, AAC and WMA, an on/off switch plus a minimum bitrate. loadFromRegistry pulls the
 * values from the shared WishlistJobSettingsConfig singleton and saveToRegistry writes them back.
 * Each property goes through SetAndNotify, so bound views can refresh. formatForFulfillmentJob
 * turns the current settings into the job's format-to-minimum-bitrate object.
 */
using ManagedConfig;
using ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxroVex
{
	/// <summary>
	/// Keeps the radio station quality settings used when fulfilling wishes
	/// </summary>
	public class WishesStationsQualityInfos : BindableObject
	{
		/// <summary>
		/// Defaults until loadFromRegistry overwrites them: all three formats enabled, 128 as the
		/// MP3 minimum and 96 for AAC and WMA.
		/// </summary>
		bool wishHuntPerfectCutOnly = false;
		bool enableMP3WishHunting = true;
		int minMP3Bitrate = 128;
		bool enableAACWishHunting = true;
		int minAACBitrate = 96;
		bool enableWMAWishHunting = true;
		int minWMABitrate = 96;

		public WishesStationsQualityInfos()
		{
		}

		/// <summary>
		/// Copies through the setters rather than the fields, so every copied value passes through
		/// SetAndNotify like any other change.
		/// </summary>
		public WishesStationsQualityInfos(WishesStationsQualityInfos other)
		{
			this.WishHuntPerfectCutOnly = other.WishHuntPerfectCutOnly;

			this.EnableMP3WishHunting = other.EnableMP3WishHunting;
			this.MinMP3Bitrate = other.MinMP3Bitrate;

			this.EnableAACWishHunting = other.EnableAACWishHunting;
			this.MinAACBitrate = other.MinAACBitrate;

			this.EnableWMAWishHunting = other.EnableWMAWishHunting;
			this.MinWMABitrate = other.MinWMABitrate;
		}

		/// <summary>
		/// Reads exactly the seven settings that saveToRegistry writes; a new setting must be added
		/// to both methods to survive a save and load.
		/// </summary>
		public void loadFromRegistry()
		{
			WishHuntPerfectCutOnly = WishlistJobSettingsConfig.Instance.RecordOnlyStationsThatProvideCompleteSongs;

			EnableMP3WishHunting = WishlistJobSettingsConfig.Instance.UseMP3RadioStations;
			MinMP3Bitrate = WishlistJobSettingsConfig.Instance.MinimumBitrateMP3;

			EnableAACWishHunting = WishlistJobSettingsConfig.Instance.UseAACRadioStations;
			MinAACBitrate = WishlistJobSettingsConfig.Instance.MinimumBitrateAAC;

			EnableWMAWishHunting = WishlistJobSettingsConfig.Instance.UseWMARadioStations;
			MinWMABitrate = WishlistJobSettingsConfig.Instance.MinimumBitrateWMA;
		}

		public void saveToRegistry()
		{
			WishlistJobSettingsConfig.Instance.RecordOnlyStationsThatProvideCompleteSongs = WishHuntPerfectCutOnly;

			WishlistJobSettingsConfig.Instance.UseMP3RadioStations = EnableMP3WishHunting;
			WishlistJobSettingsConfig.Instance.MinimumBitrateMP3 = MinMP3Bitrate;

			WishlistJobSettingsConfig.Instance.UseAACRadioStations = EnableAACWishHunting;
			WishlistJobSettingsConfig.Instance.MinimumBitrateAAC = MinAACBitrate;

			WishlistJobSettingsConfig.Instance.UseWMARadioStations = EnableWMAWishHunting;
			WishlistJobSettingsConfig.Instance.MinimumBitrateWMA = MinWMABitrate;
		}

		public bool WishHuntPerfectCutOnly
		{
			get
			{
				return wishHuntPerfectCutOnly;
			}

			set
			{
				SetAndNotify(ref wishHuntPerfectCutOnly, value, "WishHuntPerfectCutOnly");
			}
		}

		public bool EnableMP3WishHunting
		{
			get
			{
				return enableMP3WishHunting;
			}

			set
			{
				SetAndNotify(ref enableMP3WishHunting, value, "EnableMP3WishHunting");
			}
		}

		public int MinMP3Bitrate
		{
			get
			{
				return minMP3Bitrate;
			}

			set
			{
				SetAndNotify(ref minMP3Bitrate, value, "MinMP3Bitrate");
			}
		}

		public bool EnableAACWishHunting
		{
			get
			{
				return enableAACWishHunting;
			}

			set
			{
				SetAndNotify(ref enableAACWishHunting, value, "EnableAACWishHunting");
			}
		}

		public int MinAACBitrate
		{
			get
			{
				return minAACBitrate;
			}

			set
			{
				SetAndNotify(ref minAACBitrate, value, "MinAACBitrate");
			}
		}

		public bool EnableWMAWishHunting
		{
			get
			{
				return enableWMAWishHunting;
			}

			set
			{
				SetAndNotify(ref enableWMAWishHunting, value, "EnableWMAWishHunting");
			}
		}

		public int MinWMABitrate
		{
			get
			{
				return minWMABitrate;
			}

			set
			{
				SetAndNotify(ref minWMABitrate, value, "MinWMABitrate");
			}
		}

		/// <summary>
		/// Choices offered for the minimum-bitrate selectors, fetched from BitrateValueList again
		/// on each read.
		/// </summary>
		public List<int> MinBitrateValues { get { return global::IxroVex.Utils.BitrateValueList.getBitrateList(); } }

		/// <summary>
		/// True when none of the three formats is enabled; formatForFulfillmentJob would then fill
		/// in no format at all.
		/// </summary>
		public bool allFormatsAreDisabled()
		{
			return !enableMP3WishHunting &&
					!enableWMAWishHunting &&
					!enableAACWishHunting;
		}

		/// <summary>
		/// Only enabled formats get a value; a disabled format's field is left as the new object
		/// holds it. Negative minimums are clamped to 0, e.g. MinAACBitrate -5 gives aac = 0, while
		/// 128 passes through unchanged.
		/// </summary>
		public jData.wishlist.FulfillmentJob.RecordRadio.FormatToMinumumBitrate formatForFulfillmentJob()
		{
			var ret = new jData.wishlist.FulfillmentJob.RecordRadio.FormatToMinumumBitrate();

			if (enableMP3WishHunting)
			{
				ret.mp3 = Math.Max(0, MinMP3Bitrate);
			}

			if (enableAACWishHunting)
			{
				ret.aac = Math.Max(0, MinAACBitrate);
			}

			if (enableWMAWishHunting)
			{
				ret.wma = Math.Max(0, MinWMABitrate);
			}

			return ret;
		}
	}
}
