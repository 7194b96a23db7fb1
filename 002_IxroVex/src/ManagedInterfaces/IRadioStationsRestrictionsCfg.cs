/*
 * Each station-filter setting is a get/set pair, kept twice: once for browsing and once for mass
 * ripping. For each use there is a full-songs flag, an enable flag and a minimum bitrate for each
 * of AAC, MP3 and WMA, and a song detection rate.
 */
namespace ManagedInterfaces
{
	/// <summary>
	/// Which radio stations are offered for browsing and mass ripping; the ints hold enum values.
	/// </summary>
	public interface IRadioStationsRestrictionsCfg
	{
		/// <summary>
		/// The browsing and mass-ripping variants are separate pairs, so changing one leaves the
		/// other as it was.
		/// </summary>
		bool getBrowsingRecordabilityStationsCompleteSongs();

		void setBrowsingRecordabilityStationsCompleteSongs(bool value);

		bool getMassRippingRecordabilityStationsCompleteSongs();

		void setMassRippingRecordabilityStationsCompleteSongs(bool value);

		/// <summary>
		/// Six enable flags in all: three formats times two uses.
		/// </summary>
		bool getEnableAACBrowse();

		void setEnableAACBrowse(bool value);

		bool getEnableMP3Browse();

		void setEnableMP3Browse(bool value);

		bool getEnableWMABrowse();

		void setEnableWMABrowse(bool value);

		bool getEnableAACMassRipping();

		void setEnableAACMassRipping(bool value);

		bool getEnableMP3MassRipping();

		void setEnableMP3MassRipping(bool value);

		bool getEnableWMAMassRipping();

		void setEnableWMAMassRipping(bool value);

		bool getShowBlackListedStations();

		void setShowBlackListedStations(bool value);

		/// <summary>
		/// Minimum bitrates follow the same layout as the enable flags above, one int per format
		/// and use.
		/// </summary>
		int getMinAACBrowseBitrate();

		void setMinAACBrowseBitrate(int value);

		int getMinMP3BrowseBitrate();

		void setMinMP3BrowseBitrate(int value);

		int getMinWMABrowseBitrate();

		void setMinWMABrowseBitrate(int value);

		int getMinAACMassRippingBitrate();

		void setMinAACMassRippingBitrate(int value);

		int getMinMP3MassRippingBitrate();

		void setMinMP3MassRippingBitrate(int value);

		int getMinWMAMassRippingBitrate();

		void setMinWMAMassRippingBitrate(int value);

		int getBrowsingSongDetectionRate();

		void setBrowsingSongDetectionRate(int value);

		int getMassRippingSongDetectionRate();

		void setMassRippingSongDetectionRate(int value);

		/// <summary>
		/// These three int pairs are stored with the filters but are not split by format or use.
		/// </summary>
		int getCurrentSettingsView();

		void setCurrentSettingsView(int value);

		int getRadioSettingsSimpleMode();

		void setRadioSettingsSimpleMode(int value);

		int getShowMultiStreamsFilter();

		void setShowMultiStreamsFilter(int value);
	}
}
