namespace ManagedInterfaces
{
	/// <summary>
	/// User and application settings: login, paths, proxy, language, servers and what the server told about the location.
	/// </summary>
	public interface ICommonConfig
	{
		string getAnonymousLoginUsername();

		string getLoginUsername();

		void setLoginUsername(string username);

		string getLoginPassword();

		void setLoginPassword(string password);

		string getCountryCodeFromServer();

		void setCountryCodeFromServer(string countryCode);

		void setCountryNameFromServer(string countryName);

		void setLatitudeFromServer(double latitude);

		void setLongitudeFromServer(double longitude);

		/// <summary>
		/// 1 skips asking the server for the country.
		/// </summary>
		int getDebugSkipCountryUpdateFromServer();

		string getTormeraDiscoveryServer();

		string getTormeraEventsNetworkHost();

		bool getXmppEncriptionEnabled();

		string getCommonAppDataPath();

		string getTempFolder();

		string getTormeraHttpProxy();

		string getStashBuyNowURL();

		string getLanguage();

		bool getMinimizeToTray();

		void setMinimizeToTray(bool minimizeToTray);

		bool getStartTormeraNotifierWithWindows();

		string EtailEmail { get; }

		string EtailName { get; }
	}
}
