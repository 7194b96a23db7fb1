using System;
using System.Windows;
using BelsaTra.Utils;
using Dialog_API;
using IxroVex.TormeraServerAPI;
using ManagedInterfaces;

namespace IxroVex
{
	/// <summary>
	/// The services around the components: the licence state (unlicensed until a licence validates),
	/// the Dialog API, the login, the server discovery and the usage session.
	/// </summary>
	public abstract partial class TormeraKernelBase
	{
		/// <summary>
		/// Phases 1 and 2 with the kernel's own services in the collector; the Dialog API, discovery
		/// (or the API server the config names), login and usage session start before the business logics;
		/// then the Dialog API reports the start (finished when the window is loaded).
		/// </summary>
		public void initializeComponentsAndInterfaces(IDialogLauncher dialogLauncher)
		{
			ICommonConfig common = tormeraConfig.getCommonConfig();
			LicenseManager licenseManager = new LicenseManager(DialogAPI.Instance.ShowBuyNowDialog, p => CytaRoCallbacks.Action_ShowLicenseEditDialog(p));
			TormeraLogin login = new TormeraLogin(common);
			interfacesCollector.setInterface<ILicenseManager>(licenseManager);
			interfacesCollector.setInterface<IFeaturesValidator>(new FeaturesValidator(licenseManager, DialogAPI.Instance.FeatureUnavailable));
			interfacesCollector.setInterface<ITormeraLogin>(login);
			initializeComponents();

			int view = (int)eTormeraView.TormeraOne;
			DialogAPI.Instance.InitializeDialogAPI(view, tormeraConfig, licenseManager, Environment.Is64BitOperatingSystem,
				(int)SystemParameters.PrimaryScreenWidth + "x" + (int)SystemParameters.PrimaryScreenHeight,
				GenUtils.CalculateMD5Hash(TormeraInfo.Instance.GetUUID()), dialogLauncher, TormeraInfo.Instance.TormeraKind);
			DiscoveryAPI.Initialize(tormeraConfig, login);
			TormeraServerBaseAPI.ServerAddress = ((TormeraConfig.CommonConfig)common).getApiServer();
			// the station queries send the location the server told at the start
			AutoRipContext.QueryBuilder.CountryCode = common.getCountryCodeFromServer();
			AutoRipContext.QueryBuilder.Latitude = BelsaTra.BaseServicesNet.Config.Instance.GetString(TormeraConfig.CommonConfig.key_LatitudeFromServer);
			AutoRipContext.QueryBuilder.Longitude = BelsaTra.BaseServicesNet.Config.Instance.GetString(TormeraConfig.CommonConfig.key_LongitudeFromServer);
			UserDataEvents.StartSession(((TormeraConfig.CommonConfig)common).getUsageEventsServer(), TormeraInfo.Instance.AppVersion, TormeraInfo.Instance.GetUUID(),
				common.getAnonymousLoginUsername(), 0, view, common.getCountryCodeFromServer());
			login.firstLogin();
			DialogAPI.Instance.BeginReportingToServerAsync(ciReason.normalStartup);
		}
	}
}
