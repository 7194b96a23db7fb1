using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using BelsaTra.Utils;
using Dialog_API;
using IxroVex;
using ManagedInterfaces;

namespace TormeraKernel
{
	/// <summary>
	/// The kernel's part that works with the splash screen and the main window.
	/// </summary>
	public partial class ManagedKernel
	{
		private IRSSplashScreen splashScreen;

		/// <summary>
		/// Keeps the configuration and the splash screen for the start.
		/// </summary>
		public void InitializeTormeraKernel(ITormeraConfig tormeraConfig, IRSSplashScreen splashScreen)
		{
			this.tormeraConfig = tormeraConfig;
			this.splashScreen = splashScreen;
		}

		/// <summary>
		/// A hidden start shows no splash screen.
		/// </summary>
		public void StartSplashScreenIfRequired()
		{
			if (splashScreen == null || IsStartedHiddenByICE())
				return;
			splashScreen.splashCreate(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Splash.png"), true);
			splashScreen.splashText("Tormera");
		}

		/// <summary>
		/// Hands the window to the commands and the tab selector and sizes it.
		/// </summary>
		public void InitializeTormeraWindow(MainWndBase mainWnd)
		{
			MainWndCommands.Instance.Initialize(mainWnd, this, tormeraInterfaces.getLicenseManager(), new TormeraTrayIcon());
			CytaRo.IGUITabSelector tabSelector = mainWnd as CytaRo.IGUITabSelector;
			if (tabSelector != null)
				CytaRo.GUITabSelector.Instance = tabSelector;
			mainWnd.InitializeSizes(100);
			mainWnd.RepositionMainWindow(null, false);
		}

		/// <summary>
		/// The window is up: the splash screen goes, the Dialog API's start report ends with its start
		/// dialogs, a hidden start stays minimised.
		/// </summary>
		public void OnMainWnd_Loaded(object sender, RoutedEventArgs e)
		{
			MainWndBase mainWnd = (MainWndBase)sender;
			if (splashScreen != null)
				splashScreen.splashDestroy();
			mainWnd.OnMainWndLoaded(0, false);
			DialogAPI.Instance.HandleAfterAsyncReporting();
			tormeraInterfaces.getLicenseManager().ShowBuyNowAppStart();
			DialogAPI.Instance.ShowAdditionalDialog();
			DialogAPI.Instance.SetStartupOver();
			if (IsStartedHiddenByICE())
				MainWndCommands.Instance.Minimize();
		}

		/// <summary>
		/// While a critical operation runs the user is asked first (unless the close was asked for
		/// already); then the close is reported to the Dialog API and the window stops its work.
		/// </summary>
		public void OnMainWnd_Closing(object sender, CancelEventArgs e)
		{
			MainWndBase mainWnd = (MainWndBase)sender;
			if (askUserBeforeExitApp && !TormeraStatus.Instance.ShutDownInProgress && TormeraStatus.Instance.IsCriticalOperationInProgress)
			{
				if (MessageBox.Show(mainWnd, "A recording is running. Close Tormera anyway?", "Tormera", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
				{
					e.Cancel = true;
					return;
				}
			}
			TormeraStatus.Instance.ShutDownInProgress = true;
			Logger.Instance().WriteLog(LogLevels.INFO, "Kernel: main window closing");
			DialogAPI.Instance.TormeraIsClosing(false);
			mainWnd.stopBeforeClosing();
		}
	}
}
