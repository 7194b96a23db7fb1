namespace ManagedInterfaces
{
	/// <summary>
	/// Radio recording settings.
	/// </summary>
	public interface IAutoRipConfig
	{
		int CurrentSingleStationTab { get; set; }

		int MaxSongLengthMinutes { get; set; }

		bool StopStationIfLongSong { get; set; }

		/// <summary>
		/// The offered bandwidth limits, as ConfigParser.ParseConfigLimitsString reads them.
		/// </summary>
		string getBandwidthLimits();

		/// <summary>
		/// The offered server counts, as ConfigParser.ParseConfigLimitsString reads them.
		/// </summary>
		string getListServersCount();

		bool getLimitBandwidth();

		void setLimitBandwidth(bool limitBandwidth);

		bool getLimitServers();

		void setLimitServers(bool limitServers);

		int getMaxNrOfServers();

		void setMaxNrOfServers(int maxNrOfServers);

		bool getNoLimitAutoRipRipping();

		void setNoLimitAutoRipRipping(bool noLimit);

		int getUserBandwidth();

		void setUserBandwidth(int userBandwidth);

		bool getShowOnlyLocalHistoryTracks();

		IRippingThresholdConfig getRippingThresholdConfig();

		/// <summary>
		/// Minutes to wait for a soft stop.
		/// </summary>
		int getSoftStopTimeOut();
	}
}
