/*
 * Registers user and machine keys with their defaults in the shared Config store, then reads and
 * writes them through typed accessors that go to the store on every call. Since the constructor
 * registers every key, an accessor on an instance always reads a registered key. A few accessors
 * derive their result rather than just passing it through. The anonymous id is created on first
 * read and stored. The language and the folder paths fall back to system values. The location
 * setters drop empty or NaN input so the last stored value survives.
 */
using System;
using System.Globalization;
using System.IO;
using BelsaTra.BaseServicesNet;
using BelsaTra.Utils;
using ManagedInterfaces;

namespace TormeraConfig
{
	/// <summary>
	/// User and machine settings: login, language, proxy, paths, the servers the program talks to
	/// (runs and tests point them at the stand-ins) and the location the server told.
	/// </summary>
	public class CommonConfig : ICommonConfig
	{
		/// <summary>
		/// Keys are public constants so other code can name the same store entries; TormeraConfig,
		/// for example, builds its log filter from the password key.
		/// </summary>
		public const string key_Language = "USER.Common.Language";
		public const string key_HttpProxy = "USER.Common.HttpProxy";
		public const string key_MinimizeToTray = "USER.Common.MinimizeToTray";
		public const string key_StartNotifierWithWindows = "USER.Common.StartTormeraNotifierWithWindows";
		public const string key_LoginUsername = "USER.Login.Username";
		/// <summary>
		/// WriteConfigKeysToLog leaves this key out by matching its exact name, with the dots
		/// escaped.
		/// </summary>
		public const string key_LoginPassword = "USER.Login.Password";
		public const string key_AnonymousLoginUsername = "MACHINE.Login.AnonymousUsername";
		public const string key_CountryCodeFromServer = "MACHINE.Location.CountryCode";
		public const string key_CountryNameFromServer = "MACHINE.Location.CountryName";
		public const string key_LatitudeFromServer = "MACHINE.Location.Latitude";
		public const string key_LongitudeFromServer = "MACHINE.Location.Longitude";
		/// <summary>
		/// Registered and read as an int, not a bool, with 0 as default.
		/// </summary>
		public const string key_DebugSkipCountryUpdateFromServer = "MACHINE.Debug.SkipCountryUpdateFromServer";
		public const string key_DiscoveryServer = "MACHINE.Servers.Discovery";
		public const string key_EventsNetworkHost = "MACHINE.Servers.EventsHost";
		public const string key_XmppEncriptionEnabled = "MACHINE.Servers.EventsEncryption";
		public const string key_DialogServer = "MACHINE.Servers.Dialog";
		public const string key_UsageEventsServer = "MACHINE.Servers.UsageEvents";
		public const string key_ApiServer = "MACHINE.Servers.Api";
		public const string key_GeoLocationServer = "MACHINE.Servers.GeoLocation";
		public const string key_StashBuyNowURL = "MACHINE.Etail.StashBuyNowURL";
		public const string key_EtailEmail = "MACHINE.Etail.Email";
		public const string key_EtailName = "MACHINE.Etail.Name";

		/// <summary>
		/// The accessors read and write through this one reference to the shared store.
		/// </summary>
		private readonly Config config = Config.Instance;

		public CommonConfig()
		{
			// An empty string means not set. getLanguage then falls back to the UI culture, and
			// TormeraConfig.getTormeraHttpProxy falls back to the system proxy.
			config.Register(key_Language, "");
			config.Register(key_HttpProxy, "");
			config.Register(key_MinimizeToTray, false);
			config.Register(key_StartNotifierWithWindows, true);
			config.Register(key_LoginUsername, "");
			config.Register(key_LoginPassword, "");
			config.Register(key_AnonymousLoginUsername, "");
			config.Register(key_CountryCodeFromServer, "");
			config.Register(key_CountryNameFromServer, "");
			// The location stays at 0, 0 until a server value is stored.
			config.Register(key_LatitudeFromServer, 0d);
			config.Register(key_LongitudeFromServer, 0d);
			config.Register(key_DebugSkipCountryUpdateFromServer, 0);
			config.Register(key_DiscoveryServer, "discovery.tormera.example");
			config.Register(key_EventsNetworkHost, "events.tormera.example");
			config.Register(key_XmppEncriptionEnabled, true);
			config.Register(key_DialogServer, "https://dialog.example");
			config.Register(key_UsageEventsServer, "usage.tormera.example");
			config.Register(key_ApiServer, "");
			config.Register(key_GeoLocationServer, "geo.tormera.example");
			config.Register(key_StashBuyNowURL, "https://stash.example/buynow");
			config.Register(key_EtailEmail, "");
			config.Register(key_EtailName, "");
		}

		/// <summary>
		/// The id this installation signs in with anonymously; made once and kept.
		/// </summary>
		public string getAnonymousLoginUsername()
		{
			// On the first call the registered "" default is found, so a new id is made, stored
			// and returned. Later calls return that stored id unchanged.
			string username = config.GetString(key_AnonymousLoginUsername);
			if (String.IsNullOrEmpty(username))
			{
				// Guid.ToString() with no format gives 32 hex digits in hyphenated groups, 36
				// characters in all.
				username = Guid.NewGuid().ToString();
				config.Set(key_AnonymousLoginUsername, username);
			}
			return username;
		}

		public string getLoginUsername() { return config.GetString(key_LoginUsername); }

		public void setLoginUsername(string username) { config.Set(key_LoginUsername, username); }

		public string getLoginPassword() { return config.GetString(key_LoginPassword); }

		public void setLoginPassword(string password) { config.Set(key_LoginPassword, password); }

		public string getCountryCodeFromServer() { return config.GetString(key_CountryCodeFromServer); }

		/// <summary>
		/// The location setters keep the last known value when the server told none.
		/// </summary>
		public void setCountryCodeFromServer(string countryCode)
		{
			// Null or empty both count as no value here.
			if (!String.IsNullOrEmpty(countryCode))
				config.Set(key_CountryCodeFromServer, countryCode);
		}

		public void setCountryNameFromServer(string countryName)
		{
			if (!String.IsNullOrEmpty(countryName))
				config.Set(key_CountryNameFromServer, countryName);
		}

		public void setLatitudeFromServer(double latitude)
		{
			// Only NaN is dropped; 0.0 is a real coordinate and overwrites the stored one.
			if (!double.IsNaN(latitude))
				config.Set(key_LatitudeFromServer, latitude);
		}

		public void setLongitudeFromServer(double longitude)
		{
			if (!double.IsNaN(longitude))
				config.Set(key_LongitudeFromServer, longitude);
		}

		/// <summary>
		/// Returns the stored int as is; callers decide what nonzero means.
		/// </summary>
		public int getDebugSkipCountryUpdateFromServer() { return config.GetInt(key_DebugSkipCountryUpdateFromServer); }

		public string getTormeraDiscoveryServer() { return config.GetString(key_DiscoveryServer); }

		public string getTormeraEventsNetworkHost() { return config.GetString(key_EventsNetworkHost); }

		public bool getXmppEncriptionEnabled() { return config.Is(key_XmppEncriptionEnabled); }

		public string getUsageEventsServer() { return config.GetString(key_UsageEventsServer); }

		/// <summary>
		/// host[:port] of the API server (and its sync storage); empty: the one discovery finds.
		/// </summary>
		public string getApiServer() { return config.GetString(key_ApiServer); }

		/// <summary>
		/// The folder for all users' data: CommonApplicationData\BelsaTra\Tormera_&lt;generation&gt;.
		/// </summary>
		public string getCommonAppDataPath()
		{
			// The folder ends in Tormera_ plus the value of GenUtils.GetVelraTixGeneration. The
			// same suffix names the temp folder and the kernel's single-instance mutex, which
			// keeps different generations apart.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BelsaTra", "Tormera_" + GenUtils.GetVelraTixGeneration());
		}

		public string getTempFolder()
		{
			// This is only a path; ManagedKernel.InitializeCurrentConfiguration creates it
			// together with the data folder.
			return Path.Combine(Path.GetTempPath(), "Tormera_" + GenUtils.GetVelraTixGeneration());
		}

		/// <summary>
		/// The proxy as "host:port"; empty for none.
		/// </summary>
		public string getTormeraHttpProxy() { return config.GetString(key_HttpProxy); }

		public string getStashBuyNowURL() { return config.GetString(key_StashBuyNowURL); }

		/// <summary>
		/// The language chosen by the user, else the one of Windows ("de", "en", ...).
		/// </summary>
		public string getLanguage()
		{
			string language = config.GetString(key_Language);
			// Example: a stored "" with a German UI gives "de". A stored "fr" is returned as is,
			// and so is any other stored text, without a check that it is two letters.
			return String.IsNullOrEmpty(language) ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : language;
		}

		public bool getMinimizeToTray() { return config.Is(key_MinimizeToTray); }

		public void setMinimizeToTray(bool minimizeToTray) { config.Set(key_MinimizeToTray, minimizeToTray); }

		public bool getStartTormeraNotifierWithWindows() { return config.Is(key_StartNotifierWithWindows); }

		/// <summary>
		/// Nothing in this class writes the e-tail keys, so they return the registered empty
		/// default unless the store holds another value.
		/// </summary>
		public string EtailEmail
		{
			get { return config.GetString(key_EtailEmail); }
		}

		public string EtailName
		{
			get { return config.GetString(key_EtailName); }
		}
	}
}
