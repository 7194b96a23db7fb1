/*
 * Exposes the radio recording settings as typed properties and get/set methods over the shared
 * Config store. The constructor registers every key with its default value, so an instance must
 * exist before any key is read. Keys under the user prefix can be read and written. The two
 * "MACHINE.AutoRip." lists and the soft stop timeout have getters only.
 */
using BelsaTra.BaseServicesNet;
using ManagedInterfaces;

namespace TormeraConfig
{
	/// <summary>
	/// Radio recording settings: limits of servers and bandwidth, long songs, the soft stop.
	/// </summary>
	public class AutoRipConfig : IAutoRipConfig
	{
		/// <summary>
		/// Every user key is built from this prefix; for example, prefix + "MaxNrOfServers" gives
		/// "USER.AutoRip.MaxNrOfServers".
		/// </summary>
		private const string prefix = "USER.AutoRip.";
		/// <summary>
		/// Created once per instance; getRippingThresholdConfig hands out this same object on every
		/// call.
		/// </summary>
		private readonly RippingThresholdConfig rippingThresholdConfig = new RippingThresholdConfig();

		public AutoRipConfig()
		{
			// Defaults: tab 0, a 20-minute song limit, both limits off, 5 servers, a user
			// bandwidth of 1024, and a soft stop timeout of 10.
			Config.Instance.Register(prefix + "CurrentSingleStationTab", 0);
			Config.Instance.Register(prefix + "MaxSongLengthMinutes", 20);
			Config.Instance.Register(prefix + "StopStationIfLongSong", false);
			// Both choice lists are single strings of space-separated numbers, returned as they
			// are stored.
			Config.Instance.Register("MACHINE.AutoRip.BandwidthLimits", "128 256 512 1024 2048 4096");
			Config.Instance.Register("MACHINE.AutoRip.ListServersCount", "1 2 3 5 10 20");
			Config.Instance.Register(prefix + "LimitBandwidth", false);
			Config.Instance.Register(prefix + "LimitServers", false);
			Config.Instance.Register(prefix + "MaxNrOfServers", 5);
			Config.Instance.Register(prefix + "NoLimitAutoRipRipping", false);
			Config.Instance.Register(prefix + "UserBandwidth", 1024);
			Config.Instance.Register(prefix + "ShowOnlyLocalHistoryTracks", false);
			Config.Instance.Register("MACHINE.AutoRip.SoftStopTimeOut", 10);
		}

		public int CurrentSingleStationTab
		{
			get { return Config.Instance.GetInt(prefix + "CurrentSingleStationTab"); }
			set { Config.Instance.Set(prefix + "CurrentSingleStationTab", value); }
		}

		public int MaxSongLengthMinutes
		{
			get { return Config.Instance.GetInt(prefix + "MaxSongLengthMinutes"); }
			set { Config.Instance.Set(prefix + "MaxSongLengthMinutes", value); }
		}

		public bool StopStationIfLongSong
		{
			get { return Config.Instance.Is(prefix + "StopStationIfLongSong"); }
			set { Config.Instance.Set(prefix + "StopStationIfLongSong", value); }
		}

		/// <summary>
		/// Returns the raw list, for example "128 256 512 1024 2048 4096", so the caller has to
		/// split and parse it.
		/// </summary>
		public string getBandwidthLimits() { return Config.Instance.GetString("MACHINE.AutoRip.BandwidthLimits"); }

		public string getListServersCount() { return Config.Instance.GetString("MACHINE.AutoRip.ListServersCount"); }

		public bool getLimitBandwidth() { return Config.Instance.Is(prefix + "LimitBandwidth"); }

		public void setLimitBandwidth(bool limitBandwidth) { Config.Instance.Set(prefix + "LimitBandwidth", limitBandwidth); }

		public bool getLimitServers() { return Config.Instance.Is(prefix + "LimitServers"); }

		public void setLimitServers(bool limitServers) { Config.Instance.Set(prefix + "LimitServers", limitServers); }

		public int getMaxNrOfServers() { return Config.Instance.GetInt(prefix + "MaxNrOfServers"); }

		public void setMaxNrOfServers(int maxNrOfServers) { Config.Instance.Set(prefix + "MaxNrOfServers", maxNrOfServers); }

		public bool getNoLimitAutoRipRipping() { return Config.Instance.Is(prefix + "NoLimitAutoRipRipping"); }

		public void setNoLimitAutoRipRipping(bool noLimit) { Config.Instance.Set(prefix + "NoLimitAutoRipRipping", noLimit); }

		public int getUserBandwidth() { return Config.Instance.GetInt(prefix + "UserBandwidth"); }

		public void setUserBandwidth(int userBandwidth) { Config.Instance.Set(prefix + "UserBandwidth", userBandwidth); }

		public bool getShowOnlyLocalHistoryTracks() { return Config.Instance.Is(prefix + "ShowOnlyLocalHistoryTracks"); }

		public IRippingThresholdConfig getRippingThresholdConfig() { return rippingThresholdConfig; }

		/// <summary>
		/// Only a getter exists, so this value cannot be changed through this class.
		/// </summary>
		public int getSoftStopTimeOut() { return Config.Instance.GetInt("MACHINE.AutoRip.SoftStopTimeOut"); }
	}
}
