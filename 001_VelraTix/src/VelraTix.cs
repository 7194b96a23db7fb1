/*
 * Starts the WPF desktop application and keeps one separately installed assembly updated in the
 * background. Main runs a fixed sequence: logging, config keys and UI callback delegates, kernel
 * and config setup, an optional location lookup, and installing pending updates. It then creates
 * the components, wires their business logic into the main window and shows that window modally;
 * the kernel exit and Shutdown run last. TormeraUpdater wraps CaptureBackendUpdater, which
 * installs updates at start and downloads new ones about once an hour on a BackgroundWorker while
 * the main window is open. The static updater is shared with the AssemblyResolve handler, which
 * maps the interface assembly to its update folder even before the updater is initialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;

using BelsaTra.Utils;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.BaseServicesNet;
using BelsaTra.LicenseDialogs;

using ManagedConfig;

using ManagedInterfaces;

using IxroVex;
using IxroVex.Utils;

using TormeraConfig;
using CytaRo;
using CytaRo.TormeraSync;
using CytaRo.Converters;
using IxroVex.TormeraEvents;

using TormeraKernel;
using CytaRo.TormeraJavaScript;

using Utils;

namespace VelraTix
{
/// <summary>
/// Application subclass whose static Main creates the single instance; the instance fields hold the
/// components created by CreateIxroVex until LinkWpfToBusinessLogic and AddComponentDlls consume
/// them.
/// </summary>
public class VelraTix : Application
{
        /// <summary>
        /// Static and created by its field initializer, so it already exists when the
        /// AssemblyResolve handler first runs, before Init has given it a config.
        /// </summary>
        private static TormeraUpdater _updater = new TormeraUpdater();
        
        [STAThread]
        public static void Main(String[] args)
     {
			// Metadata can be overridden only once per type, so this runs at the very top of Main,
			// before any animation uses the property.
			System.Windows.Media.Animation.Timeline.DesiredFrameRateProperty.OverrideMetadata(
				typeof(System.Windows.Media.Animation.Timeline),
				new System.Windows.FrameworkPropertyMetadata { DefaultValue = 25 });   // force 25 Hz animation updates
			AppDomain currentDomain = AppDomain.CurrentDomain;
			// Registered before any other startup step so assemblies that fail normal probing can
			// be looked up in the updater's install folder from the first load on.
			currentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveEventHandler);
			
			ManagedInterfaces.BindableObject bindableObject = new ManagedInterfaces.BindableObject();

			// Start time and tick count are taken this early so SetMainEnteredTime can later
			// report how long startup took from entering Main.
			DateTime startTime = DateTime.Now;
			int tickCount = Environment.TickCount;
			TormeraThreadPools.SetMinWorkerThreads(32);

			Thread.CurrentThread.Name = "UI";
			ManagedKernel.InitLog4net("Tormera.xml");

			RegisterConfigKeys();

			InitializeGUICallbacks();

			UIDispatcher.Initialize();
			// Removing the default listeners leaves the RsTraceListener as the only receiver of
			// Debug output.
			System.Diagnostics.Debug.Listeners.Clear();
			System.Diagnostics.Debug.Listeners.Add(new RsTraceListener());
			
	    // This trace scope is disposed explicitly just before the main window is shown, so it
	    // measures all setup work up to that point.
	    ScopedTraceNET _serviceTracer = new ScopedTraceNET("TOP BEFORE ShowDialog");

			VelraTix dependency = new VelraTix();
			dependency.ShutdownMode = ShutdownMode.OnExplicitShutdown; //after an error dialog was closed, default withOUthis-shutdown-mode would also close all open sub-dialogs of the main window without notifying them using OnClosing(..)
			// Initial value of the appZoom application resource, a double of 1.
			dependency.Resources["appZoom"] = 1d;

			CursorUtils.InitDragCursors();
			
			Warning9Removal.RemoveWarning9();

            ManagedKernel managedKernel = new ManagedKernel();
            managedKernel.SetMainEnteredTime(startTime, tickCount);

	        TormeraConfig.TormeraConfig tormeraConfig = new TormeraConfig.TormeraConfig();                

            // The common config object is read many times below; each call goes back through
            // getCommonConfig rather than a cached local.
            BroadcastViewsMode.Instance.setConfig(tormeraConfig.getCommonConfig());

			TormeraInfo.Instance.AppVersion = ((ITormeraKernel)managedKernel).getOwnAppVersionString();
			TormeraInfo.Instance.Language = tormeraConfig.getCommonConfig().getLanguage();
			TormeraInfo.Instance.JabberId = String.Empty;

            TormeraEventsFacade.InitInstance(tormeraConfig.getCommonConfig(), false);

            LanguageSupport.CurrentLanguage = tormeraConfig.getCommonConfig().getLanguage();
            UserConfirmationDialogsManager.InitializeUserConfirmationDialogsManager(tormeraConfig);

            System.Net.WebRequest.DefaultWebProxy = tormeraConfig.getTormeraHttpProxy(); // do not use proxy for captured streams !

            // Kernel initialization needs the config and proxy set above, and must finish before
            // VerifyIfAppShouldStart and the component setup run.
            managedKernel.InitializeTormeraKernel(tormeraConfig, new RSSplashScreenWrapper());
			ManagedKernel.InitCountryFlags(CountryToFlagConverter.countryFlags, CountryToNameConverter.countryNames);

			// determine location
			int debugSkipCountryUpdateFromServer = tormeraConfig.getCommonConfig().getDebugSkipCountryUpdateFromServer();
			// Any value other than 1 runs the lookup; for example 0 or an unset default of 0
			// queries the location, while 1 keeps whatever country values the config already
			// holds.
			if (debugSkipCountryUpdateFromServer != 1)
			{
				using (ScopedTraceNET _tracerScope = new ScopedTraceNET("IxroVex.Utils.GeoLocation"))
				{
					IxroVex.Utils.GeoLocation geoLocation = new IxroVex.Utils.GeoLocation();
					geoLocation.Initialize(LanguageSupport.CurrentLanguage);

					// These values are stored before _updater.Init because
					// CaptureBackendUpdater.Init reads the country code from the config when it
					// builds its updater.
					tormeraConfig.getCommonConfig().setCountryCodeFromServer(geoLocation.CountryCode);
					tormeraConfig.getCommonConfig().setCountryNameFromServer(geoLocation.CountryName);
					tormeraConfig.getCommonConfig().setLatitudeFromServer(geoLocation.Latitude);
					tormeraConfig.getCommonConfig().setLongitudeFromServer(geoLocation.Longitude);
				}
			}

            // initialize updater - will install updates that were already downloaded
            _updater.Init(tormeraConfig);
            // Installs synchronously on the UI thread before any window appears; with a forced
            // download this also waits for the download.
            _updater.InstallUpdates(managedKernel.IsStartedHiddenByICE());
            
            // Strips the extension, so "MetaWebExInterface.dll" becomes "MetaWebExInterface", the
            // same form the resolve handler passes in.
            string metaWebExInterfaceName = Path.GetFileNameWithoutExtension(CaptureBackendUpdater.InterfaceAssemblyName);
			// Read after InstallUpdates so the version reflects a freshly installed update; it is
			// an empty string when the file version cannot be read.
			string metaWebExInterfaceVersion = _updater.GetInstalledAssemblyVersion(metaWebExInterfaceName);
			TormeraInfo.Instance.CaptureBackendVersion = metaWebExInterfaceVersion;

			// Stays -1 when the app must not start or the configuration fails; otherwise it takes
			// the result of the command-line actions and becomes the Shutdown exit code.
			int iAppExitCode = -1;
			if (managedKernel.VerifyIfAppShouldStart())
			{
				// DPI settings and splash screen come before component creation so they are in
				// place while the slower setup runs.
				managedKernel.InitDPISettings();
			managedKernel.StartSplashScreenIfRequired();
			// Components are created from the tab selection model, so only the tabs that are valid
			// get their components.
			dependency.CreateIxroVex(managedKernel.GetTabSelectionModel());

			    if (managedKernel.InitializeCurrentConfiguration())
			    {
				// Must follow CreateIxroVex, which filled componentsDlls; the kernel then
				// initializes those components.
				managedKernel.AddComponentDlls(dependency.componentsDlls);
                       ((TormeraKernelBase)managedKernel).initializeComponentsAndInterfaces(new GenericDialogAPIWnd4Kernel());
			        // write the tormera.config keys which are actually used
			        tormeraConfig.WriteConfigKeysToLog();

			    // execute (file)actions from command-line at app-start after additions have been initialized
			    iAppExitCode = managedKernel.executeCommandLineAtAppStart();

					// The main window is only created and shown when every business logic
					// initialized; otherwise the app skips the UI and goes straight to cleanup.
					if (((IxroVex.TormeraKernelBase)managedKernel).initAllBusinessLogics(new TormeraSyncUiService()))
				    {
					    using (var _wpfTimeCheck = new ScopedTraceNET("WPF_before_ShowDialog")) 
					    {
						    dependency.CreateMainWindow(managedKernel);
					    }
					    _serviceTracer.Dispose();	    	
			            // Background downloads run only while the modal window is open; ShowDialog
			            // blocks this thread until the window closes.
			            _updater.StartDownloadingUpdates();
	                    
	                    managedKernel.StartShowDialogInitProfiling();
				        dependency.MainWindow.ShowDialog();
			            // Only requests cancellation; a download already in progress is not
			            // interrupted and this call does not wait for the worker.
			            _updater.StopDownloadingUpdates();

			            Logger.Instance().WriteLog(LogLevels.INFO, "Main: ShowDialog() loop exited");
						}
	                
						((TormeraKernelBase)managedKernel).uninitializeComponents();
			    }

                // Config and component DLL cleanup run only when start was allowed.
                // ExitTormeraKernel runs in every case.
                tormeraConfig.UninitializeRSConfig();
                managedKernel.DestroyAllComponentDlls();
			}
			
			// Kernel exit precedes Shutdown, whose argument becomes the process exit code.
			managedKernel.ExitTormeraKernel();
            dependency.Shutdown(iAppExitCode);
  }

        /// <summary>
        /// Maps a failed assembly load to the updater's install folder. For "MetaWebExInterface,
        /// Version=..., Culture=neutral" the text before the first comma gives
        /// "MetaWebExInterface", whose path comes from CaptureBackendUpdater; any other name yields
        /// an empty path and null, so normal load failure handling applies.
        /// </summary>
        private static Assembly AssemblyResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly res = null;

            int commaIndex = args.Name.IndexOf(",");
            String assemblyName = commaIndex >= 0 ? args.Name.Substring(0, commaIndex) : args.Name;
            String assemblyPath = _updater.GetInstalledAssemblyPath(assemblyName);
            if (!String.IsNullOrEmpty(assemblyPath))
                res = Assembly.LoadFrom(assemblyPath);

            return res;
        }

        private static void RegisterConfigKeys()
        {
            // Config must be initialized before any RegisterConfigValues call below; the same
            // "BelsaTra" and "Tormera_" plus generation naming is rebuilt in
            // CaptureBackendUpdater.GetCommonAppDataPath for its fallback folder.
            Config.Instance.Init("BelsaTra", "Tormera_" + GenUtils.GetVelraTixGeneration(), true); // explicitly set config fileName (discarding givenFileName) for 
            // production (app runs hidden and background updates are possible) 

            CMusicFinderConfig.Instance.RegisterConfigValues();
            WishlistJobSettingsConfig.Instance.RegisterConfigValues();
            WishlistJobLimitConfig.Instance.RegisterConfigValues();
            TVProgramsConfig.Instance.RegisterConfigValues();
            MusicTelevisionConfig.Instance.RegisterConfigValues();
            JobLimitConfig.Instance.RegisterConfigValues();
            ActionIDsConfig.Instance.RegisterConfigValues();
            VisibleTabsConfig.Instance.RegisterConfigValues();
            CSearchMusicConfig.Instance.RegisterConfigValues();

            ConfigUpdate.Instance.RegisterConfigValues();
            NewsTabConfig.Instance.RegisterConfigValues();
            AnywhereConfig.Instance.RegisterConfigValues();

            CaptureConfig.Instance.RegisterConfigValues();
            PostProcessingConfig.Instance.RegisterConfigValues();
        }

		/// <summary>
		/// Every component the kernel must initialize and later destroy; the typed fields below
		/// keep references so LinkWpfToBusinessLogic can reach each one, and stay null for tabs
		/// that are not valid.
		/// </summary>
		private List<ITormeraComponent> componentsDlls = new List<ITormeraComponent>();
		private AutoRip.AutoRipTormeraComponent componentAutoRip = null;
		private Wishlist.WishlistTormeraComponent componentWishlist = null;
		private Podcast.PodcastTormeraComponent componentPodcasts = null;
		private Converter.ConverterTormeraComponent componentConverter = null;
		private Capture.CaptureTormeraComponent componentCapture = null;
		private SearchMusic.SearchMusicTormeraComponent componentSearchMusic = null;
		private MusicTelevision.MusicTelevisionTormeraComponent componentMusicTelevision = null;
		private DVDRip.DVDRipTormeraComponent componentDVDRip = null;
		private MOPComponent.MOPTormeraComponent componentMOP = null;
		private PostProcessing.PostProcessingComponent componentPPQ = null;
		private Options.OptionsTormeraComponent componentOptions = null;
		
		/// <summary>
		/// Builds the component list from the valid tabs. MOP, PPQ, Options and GlobalPlayer are
		/// added unconditionally; each other component is added only for its tab, for example the
		/// Converter when any of the converter, play or playing tabs is valid.
		/// </summary>
		private void CreateIxroVex(TabButtonSelectionModel visibleTabTypesModel)
		{
            using (ScopedTraceNET _serviceTracer = new ScopedTraceNET("CreateIxroVex")) 
            {			
			    // alway create MO and PPQComponent (also if no tab exists)
			    componentMOP = new MOPComponent.MOPTormeraComponent();
			    // MOP must exist first because the post-processing component is built from MOP's
			    // interface.
			    componentPPQ = new PostProcessing.PostProcessingComponent(componentMOP.getMoInterfaceForPPQ());
			    componentOptions = Options.OptionsTormeraComponent.Instance();
			    componentsDlls.Add(componentPPQ);
			    componentsDlls.Add(componentMOP);
			    componentsDlls.Add(componentOptions);
			    componentsDlls.Add(new GlobalPlayer.GlobalPlayerComponent());

			    if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_WISHES))
			    {
				    componentWishlist = Wishlist.WishlistTormeraComponent.Instance();
				    componentsDlls.Add(componentWishlist);
			    }
                if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_RADIO))
			    {
				    componentAutoRip = AutoRip.AutoRipTormeraComponent.Instance();
				    componentsDlls.Add(componentAutoRip);
			    }
			    if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_PODCAST))
			    {
				    componentPodcasts = new Podcast.PodcastTormeraComponent();
				    componentsDlls.Add(componentPodcasts);
			    }
			    if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_CONVERTER) ||
                    visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_PLAY) || 
                    visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_PLAYING))
			    {
				    componentConverter = Converter.ConverterTormeraComponent.Instance();
				    componentsDlls.Add(componentConverter);
			    }
			    if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_PLAY)) 
			    {
				    // Play and playing tabs share one capture instance; the null check makes
				    // whichever branch runs second reuse the instance created by the first.
				    if (componentCapture == null)
					    componentCapture = Capture.CaptureTormeraComponent.Instance();
				    componentsDlls.Add(componentCapture);
			    }
			    if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_PLAYING))
                {
				    if (componentCapture == null)
					    componentCapture = Capture.CaptureTormeraComponent.Instance();
				    componentsDlls.Add(componentCapture);
			    }
                if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_SEARCH))
			    {
				    componentSearchMusic = SearchMusic.SearchMusicTormeraComponent.Instance();
				    componentsDlls.Add(componentSearchMusic);
			    }
                if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_TVPROGRAM))
			    {
				    componentMusicTelevision = new MusicTelevision.MusicTelevisionTormeraComponent();
				    componentsDlls.Add(componentMusicTelevision);
			    }
                if (visibleTabTypesModel.isValidTabSelection(ETabButtonsSelection.TBS_DVD))
			    {
				    componentDVDRip = new DVDRip.DVDRipTormeraComponent();
				    componentsDlls.Add(componentDVDRip);
			    }
            }
		}

		/// <summary>
		/// Registers each existing component's business logic or data model with the main window. A
		/// null field means its tab was not valid, so that registration is skipped.
		/// </summary>
		private void LinkWpfToBusinessLogic(CytaRo.MainWnd tormeraWnd)
		{
			Logger.Instance().WriteLog(LogLevels.VERBOSE, "LinkWpfToBusinessLogic start.");

            using (ScopedTraceNET _serviceTracer = new ScopedTraceNET("LinkWpfToBusinessLogic"))
			{
			    // called independantly of the Tab that is currently used (order is important!)
			    tormeraWnd.AddBusinessLogic(componentMOP.getMoTabBusinessLogic());
			    tormeraWnd.AddBusinessLogic(componentMOP.getMiniPlayerBusinessLogic());

			    // The opener wraps the Options component's dialog creation; its methods are stored
			    // in static helper slots so code that only knows the helper can open the options
			    // or plugins dialogs.
			    CytaRo.OptionsDialogOpener settingsOpener = new CytaRo.OptionsDialogOpener(componentOptions.createAndShowNewDialog);
				IxroVex.TormeraOptionsDialogHelper.setOptionsDialogOpener(settingsOpener.openDialog);
				IxroVex.TormeraOptionsDialogHelper.NotifyOptionsDialog_PluginsImported = settingsOpener.onPluginsImportedNotification;
				IxroVex.TormeraOptionsDialogHelper.OpenSearchPluginsOptionsDialog = settingsOpener.openPluginsDialog; 

			    if (componentPodcasts != null)
			    {
				    tormeraWnd.AddBusinessLogic(componentPodcasts.getBusinessLogic());
			    }
			    if (componentSearchMusic != null)
			    {
				    SearchMusic.SearchMusicBusinessLogic searchMusicLogic = componentSearchMusic.getBusinessLogic();  
				    tormeraWnd.AddBusinessLogic(searchMusicLogic);
			    }

			    if (componentCapture != null)
				    tormeraWnd.AddDataModel(componentCapture.getDataModel());

			    if (componentWishlist != null)
			    {
				    tormeraWnd.AddBusinessLogic(componentWishlist.getWishesTabBusinessLogic());
			    }

			    if (componentAutoRip != null)
			    {
				    AutoRip.IRadioBussinessLogic radioBL = componentAutoRip.GetBussinessLogic();  
				    tormeraWnd.AddBusinessLogic(radioBL);
				    // The radio logic is registered along with the job-limit logic it exposes.
				    tormeraWnd.AddBusinessLogic(radioBL.JobLimitBusinessLogic);
			    }

			    if (componentMusicTelevision != null)
			    {
				    tormeraWnd.AddBusinessLogic(componentMusicTelevision.getBusinessLogic());
				    tormeraWnd.AddBusinessLogic(componentMusicTelevision.getTVProgramsBusinessLogic());
				    // The TV programs model only gets the capture video data model when the play
				    // or playing tab created the capture component; otherwise that property is
				    // left untouched.
				    if (componentCapture != null)
					    componentMusicTelevision.getTVProgramsBusinessLogic().DataModel.VideoCaptureDataModel = componentCapture.getDataModel().VideoDataModel;
			    }
			    if (componentConverter != null)
			    {
				    tormeraWnd.AddBusinessLogic(componentConverter.getBusinessLogic());
			    }
			    if (componentDVDRip != null)
			    {
				    tormeraWnd.AddDataModel(componentDVDRip.getDataModel());
				    tormeraWnd.AddBusinessLogic(componentDVDRip.getBusinessLogic());
			    }
            }
			Logger.Instance().WriteLog(LogLevels.VERBOSE, "LinkWpfToBusinessLogic end.");
		}

		/// <summary>
		/// Creates the main window, connects it to the kernel, and hands it to the Application as
		/// MainWindow; must run after initAllBusinessLogics since LinkWpfToBusinessLogic reads each
		/// component's business logic.
		/// </summary>
		private void CreateMainWindow(ManagedKernel managedKernel)
		{
            using (ScopedTraceNET _serviceTracer = new ScopedTraceNET("VelraTix.CreateMainWindow"))
            {
				Logger.Instance().WriteLog(LogLevels.VERBOSE, "CreateMainWindow start.");

                CytaRo.MainWnd tormeraWnd = new CytaRo.MainWnd(managedKernel.GetGuiEventsHandler(), managedKernel.GetTormeraInterfaces());

			    // Tabs come from the same selection model that decided which components
			    // CreateIxroVex built, so tabs and components match.
			    tormeraWnd.InitializeTabs(managedKernel.GetTabSelectionModel());

				// set interface for managed code control
				managedKernel.InitializeTormeraWindow(tormeraWnd);

				// set window events callbacks
				tormeraWnd.Loaded += new System.Windows.RoutedEventHandler(managedKernel.OnMainWnd_Loaded);
				// Closing handlers run in subscription order, so the kernel's handler sees the
				// event before the window's own MainWnd_Closing.
				tormeraWnd.Closing += new System.ComponentModel.CancelEventHandler(managedKernel.OnMainWnd_Closing);
                    
                tormeraWnd.Closing += new System.ComponentModel.CancelEventHandler(tormeraWnd.MainWnd_Closing);

			    // hook up all _businesslogic instances to MainWindow
			    LinkWpfToBusinessLogic(tormeraWnd);

			    // Switching to OnMainWindowClose here replaces the explicit-shutdown mode set in
			    // Main, so closing this window now ends the application.
			    MainWindow = tormeraWnd;
			    ShutdownMode = ShutdownMode.OnMainWindowClose;  // now UI has priority
				
				Logger.Instance().WriteLog(LogLevels.VERBOSE, "CreateMainWindow Done.");
           }
		}

		/// <summary>
		/// Points static delegate slots in the shared libraries at concrete dialog methods so those
		/// libraries can open the dialogs through the slots; Main runs this before the kernel and
		/// components start.
		/// </summary>
		private static void InitializeGUICallbacks()
		{
			CytaRoCallbacks.Action_ShowFeatureActivationDlg = FeatureActivationDlg.ShowFeatureActivationDlg;
			CytaRoCallbacks.Action_ShowLicenseEditDialog = LicenseEditDlg.ShowLicenseEditDialog;
            CytaRoCallbacks.Action_OpenLoginDialog = CytaRo.LoginDialogWhenNotLoggedIn.ShowLoginDialog;
            CytaRoCallbacks.Action_CreateNewUserAndLogIn = CytaRo.CreateAccountDialog.CreateNewUserAndLogIn;
            CytaRoCallbacks.Action_GetFacebookAccessToken = CytaRo.TormeraLogin.ShowFbLogin.GetFbAccessToken;
            CytaRoCallbacks.Action_ShowLoginDialogWithAboKey = CytaRo.LoginDialogWhenNotLoggedIn.ShowLoginDialogWithAboKey;
            CytaRoCallbacks.Action_StashimiLogoffFromWebsite = CytaRo.StashPCLogout.Logout;
            CytaRoCallbacks.Action_AskPassword = CytaRo.TormeraLogin.AskPassword.askPassword;
			CytaRoCallbacks.Action_ChangeEncodingProfileDialog = CytaRo.TabConverterNormalView.ChangeEncodingProfileDialog;
            CytaRoCallbacks.Action_ShowCaptureAudioSettingsDialog = CytaRo.CaptureAudioSettingsDialog.Execute;
            CytaRoCallbacks.Action_ShowCaptureVideoSettingsDialog = CytaRo.CaptureVideoSettingsDialog.Execute;
            CytaRoCallbacks.Action_MoAskDeleteFiles = CytaRo.MoAskDeleteFilesDialog.AskDeleteFiles;
            CytaRoCallbacks.Action_MoShowWillDeleteLastDuplicateMsg = CytaRo.MoAskDeleteFilesDialog.ShowWillDeleteLastDuplicateMsg;
			CytaRoCallbacks.Action_AutotagMovie = CytaRo.MovieAutotaggingDialog.autotagMovie;
			CytaRoCallbacks.Action_SelectTagSearchMethod = CytaRo.AutoCompleteTags_SelectTagSearchMethodDialog.selectMethod;
			CytaRoCallbacks.Action_SelectApplyTagsMethod = CytaRo.AutoCompleteTags_SelectApplyTagsMethodDialog.selectMethod;
			CytaRoCallbacks.Action_LaunchAutotaggerProgressDialog = CytaRo.AutoCompleteTags_ProgressDialog.launchProgressDialog;
			CytaRoCallbacks.Action_ShowNewTagsFromInternetDialog = CytaRo.AutoCompleteTags_NewTagsDialog.showNewTags;
            CytaRoCallbacks.Action_ShowManualTagsSearchDialog = CytaRo.AutoCompleteTags_ManualTagsSearchDialog.getArtistAndTitle;
			CytaRoCallbacks.Action_ShowAbout = CytaRo.AboutBox.showAbout;

			PluginsManager.PluginsManagerUICallbacks.actionImportPluginInfoDlg = CytaRo.UserConfirmationDialogs.ImportPluginInfoDlg.ImportPluginInfo;
			UserConfirmationDialogsManager.set_LegalWarning_SearchMusicRecord_Delegate(CytaRo.UserConfirmationDialogs.LegalWarningDlg.SearchMusicRecord);
			UserConfirmationDialogsManager.set_LegalWarning_MusicWishes_Delegate(CytaRo.UserConfirmationDialogs.LegalWarningDlg.MusicWishes);
			UserConfirmationDialogsManager.set_LegalWarning_SaveMusic_Delegate(CytaRo.UserConfirmationDialogs.LegalWarningDlg.SaveMusic);

			Capture.CaptureUICallbacks.ShowAskToOpenBrowserDialog = CytaRo.AskToOpenBrowserDlg.ShowAskOpenBrowserDialog;
			Capture.CaptureUICallbacks.ShowNotEnoughRamToStartVideoRecordingDialog = CytaRo.NotEnoughRamToStartVideoRecordingDialog.ShowNotEnoughRamToStartVideoRecordingDialog;
			Capture.CaptureUICallbacks.ShowComputerRunningOnBatteryDialog = CytaRo.ComputerRunningOnBatteryDialog.ShowComputerRunningOnBatteryDialog;
			Capture.CaptureUICallbacks.PickVideoStickerWindowCreator = new CytaRo.PickVideoStickerWindowCreator();

            CytaRoCallbacks.Action_ShowProductActivationDialog = ProductActivationDlg.ShowProductActivationDialog;

			WishlistItem.actionOnFulfilledWishlist = FulfilledWishlistsDialog.OnNewFulfilledWishlist;
		}
	} // end of class VelraTix


    /// <summary>
    /// Coordinates install at startup and periodic download for the capture backend; Init must run
    /// before any method that reads the config, while GetInstalledAssemblyPath also works earlier.
    /// </summary>
    internal class TormeraUpdater
    {
        #region Declarations
        /// <summary>
        /// With a 5 second initial delay, each loop waits 5 seconds, downloads, then waits 3595
        /// more, giving one download attempt about every 3600 seconds plus the download time.
        /// </summary>
        private const int WaitSecondsBetweenSuccessiveDownloads = 3600;
        private const int DelayInitialDownloadBySeconds = 5;

        private ITormeraConfig _tormeraConfig = null;
        /// <summary>
        /// Created once with the updater; StartDownloadingUpdates attaches the handlers and starts
        /// it.
        /// </summary>
        private BackgroundWorker _backgroundWorker = new BackgroundWorker();

        private CaptureBackendUpdater _captureBackendUpdater = new CaptureBackendUpdater();
        #endregion

        public TormeraUpdater()
        {
        }

        public void Init(ITormeraConfig tormeraConfig)
        {
            _tormeraConfig = tormeraConfig;

            _captureBackendUpdater.Init(tormeraConfig);
        }

        public void StartDownloadingUpdates()
        {
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
            _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork);
            // The argument passed to RunWorkerAsync is not read by DoWork, which uses the instance
            // fields directly.
            _backgroundWorker.RunWorkerAsync(this);
        }

        public void StopDownloadingUpdates()
        {
            // stop the background worker
            _backgroundWorker.CancelAsync();
        }

        // download updates for all components
        public void DownloadUpdates()
        {
            Logger.Instance().WriteLog(LogLevels.VERBOSE, "TormeraUpdater::DownloadUpdates() - begin");

            // download capture backend updates
            if (_captureBackendUpdater.IsUpdateEnabled())
                _captureBackendUpdater.DownloadUpdate();

            Logger.Instance().WriteLog(LogLevels.VERBOSE, "TormeraUpdater::DownloadUpdates() - end");
        }

        /// <summary>
        /// With forceDownload true the backend is downloaded again before installing even when an
        /// installed update checks out.
        /// </summary>
        public void InstallUpdates(bool forceDownload)
        {
            Logger.Instance().WriteLog(LogLevels.VERBOSE, "TormeraUpdater::InstallUpdates() - begin.");

            if (_captureBackendUpdater.IsUpdateEnabled())
                _captureBackendUpdater.InstallUpdate(forceDownload);

            Logger.Instance().WriteLog(LogLevels.VERBOSE, "TormeraUpdater::InstallUpdates() - end.");
        }

        public string GetInstalledAssemblyPath(string assemblyNameNoExt)
        {
            // capture backend?
            string assemblyPath = _captureBackendUpdater.GetInstalledAssemblyPath(assemblyNameNoExt);
            return assemblyPath;
        }

        /// <summary>
        /// Returns an empty string when no path exists for the name or the file version cannot be
        /// read, for example because the file is missing; FileVersion itself can still be null when
        /// the file has no version resource.
        /// </summary>
        public string GetInstalledAssemblyVersion(string assemblyNameNoExt)
        {
            string assemblyVersion = String.Empty;
            string assemblyPath = GetInstalledAssemblyPath(assemblyNameNoExt);
            if (!String.IsNullOrEmpty(assemblyPath))
            {
                try
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(assemblyPath);
                    assemblyVersion = fvi.FileVersion;
                }
                catch (Exception)
                {
                    Logger.Instance().WriteLog(LogLevels.ERROR, "Error getting file version of: " + assemblyPath);
                }
            }
            return assemblyVersion;
        }

        /// <summary>
        /// Each pass sleeps, downloads unless cancellation arrived during the sleep, then sleeps
        /// the rest of the interval; the loop condition rechecks cancellation before the next pass.
        /// </summary>
        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // download the first batch shortly after application start up
            // then start the regular timer which will download updates at a given interval
            while (!_backgroundWorker.CancellationPending)
            {
                int secondsInterval = TormeraUpdater.WaitSecondsBetweenSuccessiveDownloads;
                // Min keeps the delay within the interval; with 5 and 3600 the delay is 5 and the
                // remainder 3595, and if the interval were smaller the remainder would become 0
                // instead of negative.
                int secondsToDelayInitialDownload = Math.Min(TormeraUpdater.DelayInitialDownloadBySeconds, secondsInterval);
                int secondsRemainingUntilNextDownload = secondsInterval - secondsToDelayInitialDownload;

                SleepWithCancellation(secondsToDelayInitialDownload);
                if (!_backgroundWorker.CancellationPending)
                    DownloadUpdates();
                SleepWithCancellation(secondsRemainingUntilNextDownload);
            }
        }

        /// <summary>
        /// Sleeps in one-second steps so a cancellation request is noticed within about a second;
        /// zero or negative seconds return at once.
        /// </summary>
        void SleepWithCancellation(int seconds)
        {
            for (int i = 0; i < seconds; ++i)
            {
                if (_backgroundWorker.CancellationPending)
                    return;

                Thread.Sleep(1000); // wait 1 second
            }
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
    }

    //------------------
    // CaptureBackendUpdater

    internal class CaptureBackendUpdater
    {
        #region Declarations
        public const string ComponentName = "CaptureBackend";
        public const string InterfaceAssemblyName = "MetaWebExInterface.dll";

        /// <summary>
        /// Passed to the MetaWebEx updater in Init as the minimum interface version it must accept.
        /// </summary>
        public const string MinRequiredInterfaceVersion = "3.0.49300.0";

        private ITormeraConfig _tormeraConfig = null;
        /// <summary>
        /// Stays null until Init, so DownloadUpdate and InstallUpdate do nothing when called before
        /// Init.
        /// </summary>
        private MetaWebEx.MetaWebExUpdater _metaWebExUpdater = null;
        #endregion

        public CaptureBackendUpdater()
        {
        }

        public void Init(ITormeraConfig tormeraConfig)
        {
            _tormeraConfig = tormeraConfig;

            // The install folder is the common app-data path plus "CaptureBackend"; the temp
            // folder likewise ends in "CaptureBackend".
            string folderName = Path.Combine(_tormeraConfig.getCommonConfig().getCommonAppDataPath(), GetFolderName());
            string countryCodeFromServer = _tormeraConfig.getCommonConfig().getCountryCodeFromServer();
            string tempFolder = Path.Combine(_tormeraConfig.getCommonConfig().getTempFolder(), CaptureBackendUpdater.ComponentName);
            _metaWebExUpdater = new MetaWebEx.MetaWebExUpdater(folderName, countryCodeFromServer, tempFolder, CaptureBackendUpdater.MinRequiredInterfaceVersion);
        }

        // download updates
        public void DownloadUpdate()
        {
            Logger.Instance().WriteLog(LogLevels.VERBOSE, "CaptureBackendUpdater::DownloadUpdate() - begin");

            if (_metaWebExUpdater != null)
            {
                string url = _tormeraConfig.getCaptureBackendConfig().UpdateUrl;
                string httpProxy = _tormeraConfig.getCommonConfig().getTormeraHttpProxy();
                _metaWebExUpdater.DownloadUpdate(url, httpProxy);
            }

            Logger.Instance().WriteLog(LogLevels.VERBOSE, "CaptureBackendUpdater::DownloadUpdate() - end");
        }

        public void InstallUpdate(bool forceDownload)
        {
            Logger.Instance().WriteLog(LogLevels.VERBOSE, "CaptureBackendUpdater::InstallUpdates() - begin.");

            if (_metaWebExUpdater != null)
            {
                if (forceDownload || !_metaWebExUpdater.CheckInstalledUpdate())
                {
                    string url = _tormeraConfig.getCaptureBackendConfig().UpdateUrl;
                    string httpProxy = _tormeraConfig.getCommonConfig().getTormeraHttpProxy();
                    _metaWebExUpdater.DownloadUpdate(url, httpProxy);
                }

                _metaWebExUpdater.InstallUpdate();
            }

            Logger.Instance().WriteLog(LogLevels.VERBOSE, "CaptureBackendUpdater::InstallUpdates() - end.");
        }

        /// <summary>
        /// Only the interface assembly is mapped: the name must equal "MetaWebExInterface" exactly,
        /// including case, since == is an ordinal comparison; any other name, null or empty yields
        /// an empty string.
        /// </summary>
        public string GetInstalledAssemblyPath(string assemblyNameNoExt)
        {
            string assemblyPath = "";
            if (String.IsNullOrEmpty(assemblyNameNoExt))
                return assemblyPath;

            string interfaceAssemblyName = Path.GetFileNameWithoutExtension(CaptureBackendUpdater.InterfaceAssemblyName);
            if (String.IsNullOrEmpty(interfaceAssemblyName))
                return assemblyPath;

            if (assemblyNameNoExt == interfaceAssemblyName)
                assemblyPath = GetInterfaceAssemblyPath();
            return assemblyPath;
        }

        public bool IsUpdateEnabled()
        {
            // Reads the config without a null check, so it requires Init to have run first.
            return _tormeraConfig.getCaptureBackendConfig().UpdateEnabled;
        }

        static string GetFolderName()
        {
            // on installation "CaptureBackend" is delivered as part of MetaWebEx for backwards compatibility for the update to new OVP
            // (the old MetaWebEx client checks the folder "C:\ProgramData\Belsatra\Tormera_2017\MetaWebEx_DE" to verify the installed version )
            string foldername = CaptureBackendUpdater.ComponentName;
            return foldername;
        }

        public string GetInterfaceAssemblyPath()
        {
            // Combines to the app-data path, then "CaptureBackend", then "MetaWebExInterface.dll".
            string assemblyPath = Path.Combine(GetCommonAppDataPath(), GetFolderName());
            assemblyPath = Path.Combine(assemblyPath, CaptureBackendUpdater.InterfaceAssemblyName);
            return assemblyPath;
        }

        public string GetCommonAppDataPath()
        {
            string commonAppDataPath = "";
            // The config is null when assemblies are resolved before Init. Then it falls back to
            // CommonApplicationData\BelsaTra\Tormera_<generation>, the same folder name as the
            // Config.Instance.Init file name.
            if (_tormeraConfig != null)
            {
                commonAppDataPath = _tormeraConfig.getCommonConfig().getCommonAppDataPath();
            }
            else
            {
                commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                commonAppDataPath = Path.Combine(commonAppDataPath, "BelsaTra\\Tormera_" + GenUtils.GetVelraTixGeneration());
            }
            return commonAppDataPath;
        }
    }
} // end of namespace VelraTix
