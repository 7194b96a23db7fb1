/*
 * Reports client information to a server, keeps the server's update block and shows buy-now,
 * update and additional dialogs from it through one shared instance. InitializeDialogAPI must run
 * first, and most entry points log and return until it has. A report runs either synchronously
 * through ReportToServer, or on a background thread started by BeginReportingToServerAsync and
 * finished later by HandleAfterAsyncReporting. Both paths fill data.updateBlock in StartReporting
 * and end in FinishReporting. While isInReporting is set, readers of the block return empty
 * results. Flags set at startup and exit decide which later dialogs are skipped.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;

using fastJSON;
using ManagedConfig;
using ManagedInterfaces;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;
using IxroVex;

namespace Dialog_API
{
	public class DialogAPI
	{

		/// <summary>
		/// Created eagerly; the private setter is not called anywhere in this class.
		/// </summary>
		private static DialogAPI instance = new DialogAPI();
		public static DialogAPI Instance
		{
			get { return instance; }
			private set { instance = value; }
		}

		/// <summary>
		/// The instance field initializer runs before this static constructor, so Instance is
		/// non-null here and CanShowBuyNowContext starts out true.
		/// </summary>
		static DialogAPI()
		{
			Instance.CanShowBuyNowContext = true;
		}

		public bool CanShowBuyNowContext { get; set; }


		/// <summary>
		/// Holds configuration, license manager, launcher and the last update block. It stays null
		/// until InitializeDialogAPI, and most public methods check for that.
		/// </summary>
		private DialogAPIData data = null;

		/// <summary>
		/// Holds the background reporting thread. ThreadRun clears it when StartReporting returns,
		/// and FinishReporting polls it to wait for that.
		/// </summary>
		private Thread reportingThread = null;
		/// <summary>
		/// Marks the update block as being refreshed. Button getters return empty data and
		/// PickAndShowDialog returns false while it is set. FinishReporting clears it, and so does
		/// a failed StartReporting.
		/// </summary>
		private bool isInReporting = false;

		// if "EmergencyUpdate" is delivered at startup, this flag is set
		// subsequent windows may then be blocked, if necessary
		private bool hadEmergencyUpdateAtStart = false;
		/// <summary>
		/// Set when a buy-now dialog was shown before startup ended; ShowAdditionalDialog then
		/// skips the additional dialog.
		/// </summary>
		private bool hadBuyNowAtStart = false;

		/// <summary>
		/// Set only by SetStartupOver, and only after both async reporting phases have seen
		/// internet.
		/// </summary>
		private bool isStartupTrioOver = false;
		/// <summary>
		/// Set by a report whose reason includes shutdownOfTormera. FinishReporting then shows no
		/// emergency update, and a buy-now shown afterwards is recorded in hadBuyNowAtEnd.
		/// </summary>
		private bool hasUpdateBlockForEnd = false;

		/// <summary>
		/// Together with hasUpdateBlockForEnd, this suppresses the additional dialog at exit once a
		/// buy-now was shown.
		/// </summary>
		private bool hadBuyNowAtEnd = false;

		/// <summary>
		/// Created in InitializeDialogAPI; every dialog display goes through it.
		/// </summary>
		private DialogManager dlgManager = null;

		/// <summary>
		/// False when the last server response could not be unpacked. PickAndShowDialog then falls
		/// back to the fixed buy-now dialog.
		/// </summary>
		private bool isUpdateBlockDownloaded = false;

		/// <summary>
		/// While false, InternetIsBack reruns the startup sequence, and GetBuyNowButtonData builds
		/// a license-only button when the block has no buy-now section.
		/// </summary>
		private bool hadNormalStartup = false;
		/// <summary>
		/// Phase 1 is set by BeginReportingToServerAsync and phase 2 by HandleAfterAsyncReporting.
		/// Each is set only when internet is reported available, and before the init check.
		/// </summary>
		private bool hadNetInStartupPhase1 = false;
		private bool hadNetInStartupPhase2 = false;

		/// <summary>
		/// Called after a successful report and when internet returns after startup, so the host
		/// can query the button data again.
		/// </summary>
		public Action actionRefreshButtons = null;

		/// <summary>
		/// Static lock that serializes ShowPreBuyDialog, so only one pre-buy result is collected at
		/// a time.
		/// </summary>
		static private object lockerPRE = new object();



		/// <summary>
		/// Each call replaces data and dlgManager, which drops any update block fetched before.
		/// </summary>
		public void InitializeDialogAPI(
			int tormeraView,
			ITormeraConfig rsConfig,
			ManagedInterfaces.ILicenseManager license,
			bool is64BitOS,
			string screenResolution,
			string tormeraHash,
			IDialogLauncher dialogLauncher,
			string tormeraKind)
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "InitializeDialogAPI");

			data = new DialogAPIData();

			data.rsConfig = rsConfig;
			data.licenseManager = license;

			data.is64BitOS = is64BitOS;
			data.screenResolution = screenResolution;

			data.tormeraHash = tormeraHash;

			data.tormeraKind = tormeraKind;

			data.dialogLauncher = dialogLauncher;

			// The view passed in is used only while no view has been set, so a value already in
			// place is kept.
			if( DialogAPIStatics.ActiveTormeraView == eTormeraView.Undefined)
			{
				DialogAPIStatics.ActiveTormeraView = (eTormeraView)tormeraView;
			}

			// DialogManager receives the same data object that reporting later fills with the
			// update block.
			dlgManager = new DialogManager(data);

			// create local timer object
			data.delayHandler = new DialogDelayHandling();
		}

		public void TraySeesClient(bool traySeesClient)
		{
			data.traySeesClient = traySeesClient;
		}

		/// <summary>
		/// Blocks the caller during the server call. FinishReporting runs only if StartReporting
		/// succeeded, and it clears isInReporting and may show an emergency update. When given,
		/// testClientInfo is sent in place of the generated client info.
		/// </summary>
		public void ReportToServer(ciReason mainReason, CClientInfo testClientInfo = null)
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "ReportToServer. Reason: " + mainReason.ToString());

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down.");
				return;
			}

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Reporting before init. Ignored.");
				return;
			}

			// With handleInReportingFlag true, StartReporting refuses to run while another report
			// is in progress.
			if (StartReporting(mainReason, true, testClientInfo))
			{
				FinishReporting();
			}
		}

		/// <summary>
		/// Sets isInReporting here on the caller's thread, so a second call is rejected at once.
		/// The thread runs StartReporting without touching that flag. The flag stays set until
		/// HandleAfterAsyncReporting calls FinishReporting, or until StartReporting fails.
		/// </summary>
		public void BeginReportingToServerAsync(ciReason mainReason)
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "BeginReportingToServerAsync. Reason: " + mainReason.ToString());

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down.");
				return;
			}

			// Recorded before the init check, so phase 1 counts even when data is still null.
			hadNetInStartupPhase1 = true;

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Reporting before init. Ignored.");
				return;
			}

			if (isInReporting)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Already in Reporting, ignoring this call.");
				return;
			}
			isInReporting = true;

			try
			{
				reportingThread = new Thread(ThreadRun);

				// A background thread does not keep the process alive at exit.
				reportingThread.IsBackground = true;
				reportingThread.Start(mainReason);

			}
			catch (Exception ex)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Failed creating the thread: " + ex.Message);

			}

		}

		/// <summary>
		/// Second half of async reporting: FinishReporting waits, polling every 10 ms, until the
		/// thread has cleared reportingThread, and then processes the stored block.
		/// </summary>
		public void HandleAfterAsyncReporting()
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "HandleAfterAsyncReporting");

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down.");
				return;
			}

			// Recorded before the init check, like phase 1.
			hadNetInStartupPhase2 = true;

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Reporting before init. Ignored.");
				return;
			}

			FinishReporting();
		}

		/// <summary>
		/// feature is cast to eTormeraFeatures only for the name that is sent and logged; a value
		/// outside the enum produces its number as text.
		/// </summary>
		public void FeatureUnavailable(int feature)
		{
			string featureName = ((eTormeraFeatures)feature).ToString();
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "FeatureUnavailable: " + featureName);

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down.");
				return;
			}

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "FeatureUnavailable before init. Ignored.");
				return;
			}

			// Stash PCs skip the server and get a buy-now page built by StashPC_BuyNow.
			if (TormeraInfo.Instance.IsStashPC)
			{
				UIDispatcher.Invoke(() => StashPC_BuyNow(feature));

				return;
			}

			UIDispatcher.Invoke(() =>
			{
				try
				{
					RestrictedFeatureData RestrictedFeatureDataSend = new RestrictedFeatureData();
					RestrictedFeatureDataSend.feature = feature;
					RestrictedFeatureDataSend.featurename = featureName;
					// This request always sends client info with the normalStartup reason.
					RestrictedFeatureDataSend.ClientInfo = new CClientInfo(ciReason.normalStartup, data);

					string SendData = JSON.Instance.ToJSON(RestrictedFeatureDataSend, false);

					string receiveData = (String)ServerCommunicationHelper.doAPICall(callTypes.restrictedfeature, SendData);

					// The parsed response is kept local and not stored in data.updateBlock, so the
					// button data is not changed.
					UpdateBlock updateBlock = JSON.Instance.ToObject<UpdateBlock>(receiveData);

					if (updateBlock == null)
					{
						throw new Exception("JSON failed to unpack data (FeatureUnavailable)!");
					}

					// Order of preference: buy-now, then update, then additional. Only the first
					// section that has a description is shown, with feature passed on.
					if (updateBlock.Buynow != null && updateBlock.Buynow.DialogDescription != null)
					{
						Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "FeatureUnavailable shows a BuyNow.");
						dlgManager.ShowDialog(updateBlock.Buynow.DialogDescription, feature);

					}
					else if (updateBlock.Update != null && updateBlock.Update.DialogDescription != null)
					{
						Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "FeatureUnavailable shows an Update.");
						dlgManager.ShowDialog(updateBlock.Update.DialogDescription, feature);

					}
					else if (updateBlock.AdditionalDlg != null && updateBlock.AdditionalDlg.DialogDescription != null)
					{
						Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "FeatureUnavailable shows an Additional.");
						dlgManager.ShowDialog(updateBlock.AdditionalDlg.DialogDescription, feature);

					}
					else
					{
						Logger.Instance().DialogAPILog(LogLevels.l_ERR, "FeatureUnavailable shows NOTHING?!");
					}
				}
				catch (Exception ex)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Error reporting (Feature Unavailable) to server: " + ex.Message);
				}
			});

		}

		/// <summary>
		/// ret is replaced inside the dispatched lambda. Before init or while reporting, a default
		/// BuyNowButtonData is returned.
		/// </summary>
		public BuyNowButtonData GetBuyNowButtonData()
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "GetBuyNowButtonData");

			BuyNowButtonData ret = new BuyNowButtonData();

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "GetBuyNowButtonData before init. Returns empty.");
				return ret;

			}

			UIDispatcher.Invoke(() =>
			{

				if (isInReporting)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Data is dirty. Returns empty.");

					return;
				}

				// Before normal startup, for example after an offline start, a missing buy-now
				// section yields a disabled button with no text. Its state is the license
				// manager's adjustment of BNB_NONE. After normal startup this case returns the
				// empty default.
				if (data.updateBlock == null || data.updateBlock.Buynow == null)
				{
					if (hadNormalStartup)
					{
						Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Logic error, this should not happen.");

						return;
					}

					ret = new BuyNowButtonData()
					{
						caption = null,
						tooltip = null,
						state = data.licenseManager.AdjustBuyNowStateByLicense(EnumBuyNowButtonStateType.BNB_NONE),
						isEnabled = false
					};

					return;

				}

				// The server's integer state is cast to the enum and adjusted by license. The
				// button is enabled only while internet is reported available.
				ret = new BuyNowButtonData()
				{
					caption = data.updateBlock.Buynow.BuynowButtonText,
					tooltip = data.updateBlock.Buynow.BuynowButtonTooltip,
					state = data.licenseManager.AdjustBuyNowStateByLicense((EnumBuyNowButtonStateType)data.updateBlock.Buynow.BuynowButtonState),
					isEnabled = !InternetStatus.Instance.NoInternetAvailable
				};

				Logger.Instance().DialogAPILog(LogLevels.l_CRIT,
					"GetBuyNowButtonData: cap: " + ret.caption +
					" / tt: " + ret.tooltip +
					" / state:" + ret.state.ToString());
			});

			return ret;

		}

		public UpdateButtonData GetUpdateButtonData()
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "GetUpdateButtonData");

			UpdateButtonData ret = new UpdateButtonData();

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "GetUpdateButtonData before init. Returns empty.");
				return ret;
			}

			UIDispatcher.Invoke(() =>
			{
				if (isInReporting)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Data is dirty. Returns empty.");

					return;
				}

				if (data.updateBlock == null || data.updateBlock.Update == null)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "GetUpdateButtonData called too early or the server response was wrong. Returns empty.");

					return;
				}

				// The button is visible only for EmergencyUpdate or FreeUpdate. For any other
				// value the caption and tooltip are still filled, but IsVisible is false.
				eUpdateAvailableResults res = (eUpdateAvailableResults)data.updateBlock.Update.UpdateButtonState;

				UpdateButtonData updtData = new UpdateButtonData();
				updtData.IsVisible = (res == eUpdateAvailableResults.EmergencyUpdate) || (res == eUpdateAvailableResults.FreeUpdate);
				updtData.Caption = data.updateBlock.Update.UpdateButtonText;
				updtData.Tooltip = data.updateBlock.Update.UpdateButtonTooltip;

				Logger.Instance().DialogAPILog(LogLevels.l_CRIT,
					"GetUpdateButtonData: cap: " + updtData.Caption +
					" / tt: " + updtData.Tooltip +
					" / vis: " + updtData.IsVisible.ToString());

				ret = updtData;

			});

			return ret;

		}

		/// <summary>
		/// On Stash PCs, the Update and Upgrade features show nothing, and any other feature opens
		/// the stash buy-now page.
		/// </summary>
		public void ShowBuyNowDialog(int feature)
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "ShowBuyNowDialog");

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down.");
				return;
			}

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "ShowBuyNowDialog before init. Ignored.");
				return;
			}

			if (TormeraInfo.Instance.IsStashPC)
			{
				if ((eTormeraFeatures)feature != eTormeraFeatures.Update && (eTormeraFeatures)feature != eTormeraFeatures.Upgrade)
				{
					UIDispatcher.Invoke(() => StashPC_BuyNow(feature));
				}

				return;
			}

			UIDispatcher.Invoke(() =>
			{
				// During startup, an emergency update already shown blocks this buy-now, so only
				// one window appears at start.
				if (!isStartupTrioOver && hadEmergencyUpdateAtStart)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Already had one window at start. Skipping ShowBuyNowDialog.");
					return;
				}

				// A buy-now that was shown is recorded for later suppression of the additional
				// dialog: during startup in hadBuyNowAtStart, and after an exit report in
				// hadBuyNowAtEnd.
				if (PickAndShowDialog(ePickDialog.pickBuyNow, feature))
				{
					if (!isStartupTrioOver)
					{
						hadBuyNowAtStart = true;
					}

					if (hasUpdateBlockForEnd)
					{
						hadBuyNowAtEnd = true;
					}
				}
			});
		}

		/// <summary>
		/// Unlike buy-now and additional, this path has no Stash PC or startup checks.
		/// </summary>
		public void ShowUpdateDialog()
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "ShowUpdateDialog");

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down.");
				return;
			}

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "ShowUpdateDialog before init. Ignored.");
				return;
			}

			UIDispatcher.Invoke(() =>
			{
				PickAndShowDialog(ePickDialog.pickUpdate);
			});
		}

		/// <summary>
		/// Requires both async phases to have seen internet. For example, if
		/// BeginReportingToServerAsync was called while offline, it returned before phase 1, so
		/// this call changes nothing and the startup suppression rules keep applying.
		/// </summary>
		public void SetStartupOver()
		{

			if (hadNetInStartupPhase1 && hadNetInStartupPhase2)
			{
				hadNormalStartup = true;
				isStartupTrioOver = true;
			}
		}

		public void ShowAdditionalDialog()
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "ShowAdditionalDialog");

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down.");
				return;
			}

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "ShowAdditionalDialog before init. Ignored.");
				return;
			}

			if (TormeraInfo.Instance.IsStashPC)
			{
				//no additional dialogs for stash pcs
				return;
			}

			UIDispatcher.Invoke(() =>
			{
				// During startup at most one window appears: the additional dialog is skipped if
				// an emergency update or a buy-now was already shown.
				if (!isStartupTrioOver)
				{
					if (hadEmergencyUpdateAtStart || hadBuyNowAtStart)
					{
						Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Already had one window at start. Skipping AdditionalDlg.");
						return;
					}
				}

				if (hasUpdateBlockForEnd && hadBuyNowAtEnd)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Already had one window at end. Skipping AdditionalDlg.");
					return;
				}

				PickAndShowDialog(ePickDialog.pickAdditional);
			});
		}

		/// <summary>
		/// Acts only while a background reporting thread exists; ThreadRun clears the field once
		/// the report finishes.
		/// </summary>
		public void AbortAllRequests()
		{
			if (reportingThread != null)
			{
				Logger.Instance().TormeraNotifierLog(LogLevels.l_CRIT, "Aborting all requests...");

				ServerCommunicationHelper.abortAPICall();
			}

		}
		/// <summary>
		/// Queued with BeginInvoke, so the caller does not wait.
		/// </summary>
		public void InternetIsBack()
		{
			UIDispatcher.BeginInvoke(() =>
			{
				// Reruns startup: a synchronous report, the license manager's app-start buy-now,
				// the additional dialog, then SetStartupOver. SetStartupOver sets its flags only
				// if both async phases saw internet, but hadNormalStartup is set here regardless,
				// so isStartupTrioOver can remain false.
				if (!hadNormalStartup)
				{
					// do the normal startup funktions
					ReportToServer(ciReason.normalStartup);
					data.licenseManager.ShowBuyNowAppStart();
					ShowAdditionalDialog();
					SetStartupOver();
					hadNormalStartup = true;
					return;
				}
				if (actionRefreshButtons != null)
				{
					actionRefreshButtons();
				}
			});
		}


		public void ShowPreBuyDialog(preBuyNowFeatures preFeature, out bool shouldCallBuyNow)
		{
			lock (lockerPRE)
			{
				// C# lambdas cannot capture out parameters, so the result is collected in a local
				// and copied out after Invoke.
				bool userWantsBuyNow = false;
				UIDispatcher.Invoke(() => dlgManager.ShowPreBuyDialog(preFeature, out userWantsBuyNow));
				shouldCallBuyNow = userWantsBuyNow;
			}
		}



		/// <summary>
		/// feature defaults to -1 when none is given. The method returns false if Windows or the
		/// app is shutting down, before init, or while reporting; otherwise it takes the requested
		/// section's description, which may be null.
		/// </summary>
		private bool PickAndShowDialog(ePickDialog pickDlgType, int feature = -1)
		{
			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "PickAndShowDialog: " + pickDlgType.ToString());

			if (isWindowsShuttingDown)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_WARN, "Windows is shutting down. Call of PickAndShowDialog ignored.");
				return false;
			}

			if (TormeraStatus.Instance.IsShutDownByICE)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_WARN, "Tormera is shutdown by ICE. Call of PickAndShowDialog ignored.");
				return false;
			}

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "PickAndShowDialog before init. Ignored.");
				return false;
			}

			if (isInReporting)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Data is dirty. Call of PickAndShowDialog ignored.");
				return false;
			}

			CDialogDescription dlgDescription = null;

			if (data.updateBlock != null)
			{
				switch (pickDlgType)
				{
					case ePickDialog.pickUpdate:
						if (data.updateBlock.Update != null)
						{
							dlgDescription = data.updateBlock.Update.DialogDescription;
						}
						break;
					case ePickDialog.pickBuyNow:
						if (data.updateBlock.Buynow != null)
						{
							dlgDescription = data.updateBlock.Buynow.DialogDescription;
						}
						break;
					case ePickDialog.pickAdditional:
						if (data.updateBlock.AdditionalDlg != null)
						{
							dlgDescription = data.updateBlock.AdditionalDlg.DialogDescription;
						}
						break;
				}

			}

			// When no buy-now description exists and the last response could not be unpacked, the
			// fixed buy-now dialog is shown with a null description. In every other case
			// ShowDialog receives the description, even when it is null.
			if (dlgDescription == null && pickDlgType == ePickDialog.pickBuyNow && !isUpdateBlockDownloaded)
			{
				//per default display the buy now dialog if the updateBlock cannot be downloaded or is invalid
				return dlgManager.ShowFixedDialog(dlgDescription, feature);
			}
			else
			{
				return dlgManager.ShowDialog(dlgDescription, feature);

			}
		}

		/// <summary>
		/// On success it replaces data.updateBlock and returns true. Any exception ends in the
		/// catch, which guarantees a license-adjusted buy-now section, clears isInReporting and
		/// returns false. The flag is cleared even when handleInReportingFlag is false, which
		/// closes an async reporting window.
		/// </summary>
		private bool StartReporting(ciReason mainReason, bool handleInReportingFlag = true, CClientInfo testClientInfo = null)
		{
			if (handleInReportingFlag)
			{
				if (isInReporting)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Already in Reporting, ignoring this call.");
					return false;
				}
				isInReporting = true;
			}

			try
			{
				CClientInfo clientInfo;
				if (testClientInfo != null)
				{
					clientInfo = testClientInfo;
				}
				else
				{
					clientInfo = new CClientInfo(mainReason, data);
				}

				string json = JSON.Instance.ToJSON(clientInfo, false);

				string responseString = (String)ServerCommunicationHelper.doAPICall(
					callTypes.clientinfo,
					json);


				// Replaces the previous block. If parsing fails, the block becomes null and the
				// catch's AdjustBuyNowByLicense puts an empty block with a buy-now section in its
				// place.
				data.updateBlock = JSON.Instance.ToObject<UpdateBlock>(responseString);

				if (data.updateBlock == null)
				{
					isUpdateBlockDownloaded = false;
					throw new Exception("JSON failed to unpack data (UpdateBlock)!");

				}

				isUpdateBlockDownloaded = true;

				// Guarantees that Buynow is non-null before OverrideStartupAndExitFlags reads it.
				AdjustBuyNowByLicense();
				// mainReason is a flag set; the exit path is taken whenever shutdownOfTormera is
				// among its bits.
				if ((mainReason & ciReason.shutdownOfTormera) == ciReason.shutdownOfTormera)
				{
					hasUpdateBlockForEnd = true;
					HackTheStructuresToForceModalAdvertisingDialogsAtExit();

				}

				// Passes the server's start and end buy-now flags to the license manager.
				data.licenseManager.OverrideStartupAndExitFlags(
					data.updateBlock.Buynow.BuynowAtStartup,
					data.updateBlock.Buynow.BuynowAtEnd);

				if (actionRefreshButtons != null)
				{
					actionRefreshButtons();
				}

				return true;

			}
			catch (Exception ex)
			{
				AdjustBuyNowByLicense();

				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Error reporting to server: " + ex.Message);
				isInReporting = false;


				return false;
			}

		}

		/// <summary>
		/// Returns early if the result was already processed. Otherwise it waits for any background
		/// thread and clears isInReporting. Except after an exit report, it then shows the update
		/// dialog when the block reports EmergencyUpdate.
		/// </summary>
		private void FinishReporting()
		{
			using (new ScopedTraceNET("DialogAPI.FinishReporting"))
			{
				if (!isInReporting)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Reporting result already processed, ignoring this call.");
					return;
				}

				while (reportingThread != null)
				{
					System.Threading.Thread.Sleep(10);
				}
				Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "Thread is exitted, or was never started.");
				// Must be cleared before the dispatch, because PickAndShowDialog refuses to run
				// while it is set.
				isInReporting = false;

				if (hasUpdateBlockForEnd)
				{
					// no async windows at exit!
					return;
				}

				UIDispatcher.Invoke(() =>
				{
					if (data.updateBlock != null && data.updateBlock.Update != null && data.updateBlock.Update.UpdateButtonState == (int)eUpdateAvailableResults.EmergencyUpdate)
					{
						// An emergency update shown before startup ended blocks the later buy-now
						// and additional dialogs at start.
						if (PickAndShowDialog(ePickDialog.pickUpdate) && !isStartupTrioOver)
						{
							hadEmergencyUpdateAtStart = true;
						}
					}

				});
			}
		}

		/// <summary>
		/// Runs on the background thread and passes false, so the flag owned by
		/// BeginReportingToServerAsync is untouched on success. Setting reportingThread to null is
		/// the signal FinishReporting waits for.
		/// </summary>
		private void ThreadRun(Object parameter)
		{
			StartReporting((ciReason)parameter, false);

			reportingThread = null;

		}


		/// <summary>
		/// Never reset once set. While it is true, PickAndShowDialog shows nothing and
		/// TormeraIsClosing reports osShuttingDown.
		/// </summary>
		private bool isWindowsShuttingDown = false;

		public void WindowsShuttingDown()
		{
			isWindowsShuttingDown = true;

			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "Windows is preparing to shutdown.");
		}
		/// <summary>
		/// Builds the reason flags: OS shutdown takes precedence over restart, and ICE is added on
		/// top. For example, a restart closed by ICE sends shutdownOfTormera | tormeraRestarting
		/// | shutdownByICE.
		/// </summary>
		public void TormeraIsClosing(bool restart)
		{
			string reason;
			ciReason subReason = ciReason.shutdownOfTormera;

			if (isWindowsShuttingDown)
			{
				reason = "Windows shutdown";
				subReason |= ciReason.osShuttingDown;
			}
			else
			{
				reason = (restart) ? "restart" : "close by user request";

				if (restart)
				{
					subReason |= ciReason.tormeraRestarting;
				}
			}

			if (TormeraStatus.Instance.IsShutDownByICE)
			{
				subReason |= ciReason.shutdownByICE;
			}

			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "Tormera is closing. It's a " + reason + ". Reporting to server.");

			ReportToServer(subReason);
		}

		/// <summary>
		/// Used only for exit reports. It sets the additional dialog's modal flag when the whole
		/// chain down to General is non-null.
		/// </summary>
		private void HackTheStructuresToForceModalAdvertisingDialogsAtExit()
		{

			// HACK! Force the modal flag to true, when reporting at app exit!

			if (data.updateBlock.AdditionalDlg != null &&
				data.updateBlock.AdditionalDlg.DialogDescription != null &&
				data.updateBlock.AdditionalDlg.DialogDescription.General != null)
			{
				data.updateBlock.AdditionalDlg.DialogDescription.General.modal = true;

			}
		}

		/// <summary>
		/// Ensures a block and a buy-now section exist, then stores the license-adjusted state back
		/// as an integer.
		/// </summary>
		private void AdjustBuyNowByLicense()
		{
			if (data.updateBlock == null)
			{
				data.updateBlock = new UpdateBlock();
			}
			if (data.updateBlock.Buynow == null)
			{
				data.updateBlock.Buynow = new UpdateBlockBuynow();
			}

			data.updateBlock.Buynow.BuynowButtonState = (int)data.licenseManager.AdjustBuyNowStateByLicense((EnumBuyNowButtonStateType)data.updateBlock.Buynow.BuynowButtonState);
		}

		/// <summary>
		/// Returns the stored list itself, not a copy, or null before init or before any block
		/// exists.
		/// </summary>
		public System.Collections.Generic.List<UpdateBlockContextMenu> GetContextMenu()
		{
			System.Collections.Generic.List<UpdateBlockContextMenu> retval = null;

			UIDispatcher.Invoke(() =>
			{
				if (data != null && data.updateBlock != null)
				{
					retval = data.updateBlock.ContextMenu;
				}
			});
			return retval;
		}

		// fused form of PreBuyCheck::SetActionID and
		// PreBuyCheck::SetAfterCloseAction_UpdateTormera

		public void SetAfterCloseActionID(string actionID)
		{
			UIDispatcher.Invoke(() =>
			{
				dlgManager.SetAfterCloseActionID(actionID);
			});
		}
		public void SetAfterCloseAction_UpdateTormera()
		{
			UIDispatcher.Invoke(() =>
			{
				dlgManager.SetAfterCloseAction_UpdateTormera();
			});

		}

		/// <summary>
		/// Returns false for a null object, a uid of "-1", no internet, no init, or any exception.
		/// Otherwise it sends the action id with normalStartup client info and carries out the
		/// returned action type. An unlisted type leaves the result false.
		/// </summary>
		public bool GetAction(ActionIDObject actionIDObject)
		{
			if (actionIDObject == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "GetAction: null, ignored");
				return false;
			}

			Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "GetAction: " + actionIDObject.uid + " (" + actionIDObject.source + ")");

			if (actionIDObject.uid == "-1")
			{
				Logger.Instance().DialogAPILog(LogLevels.l_CRIT, "GetAction: uid is -1, ignored");
				return false;
			}

			if (InternetStatus.Instance.NoInternetAvailable)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "AFAIK internet connection is down. Nothing I can do.");
				return false;
			}

			if (data == null)
			{
				Logger.Instance().DialogAPILog(LogLevels.l_ERR, "GetAction before init. Ignored.");
				return false;
			}


			bool retValue = false;

			UIDispatcher.Invoke(() =>
			{
				try
				{
					GetActionData GetActionDataSend = new GetActionData();
					GetActionDataSend.ActionID = actionIDObject;
					GetActionDataSend.ClientInfo = new CClientInfo(ciReason.normalStartup, data);

					string SendData = JSON.Instance.ToJSON(GetActionDataSend, false);

					string receiveData = (String)ServerCommunicationHelper.doAPICall(callTypes.getaction, SendData);

					ActionDescriptionObject actionDescription = JSON.Instance.ToObject<ActionDescriptionObject>(receiveData);

					if (actionDescription == null)
					{
						throw new Exception("JSON failed to unpack data (GetAction)!");
					}


					switch ((eActionDescription_Type)actionDescription.type)
					{
						case eActionDescription_Type.DoNothing:
							{
								retValue = true;
								break;
							}
						case eActionDescription_Type.Start_or_Show_Tormera:

							data.dialogLauncher.Start_or_Show_Tormera();

							retValue = true;

							break;

						case eActionDescription_Type.OpenBrowser:
							BrowserHelper.OpenUrl(actionDescription.targetUrl);

							retValue = true;
							break;

						case eActionDescription_Type.OpenDefaultBrowser:
							Uri targetUri;
							// Only absolute http or https URLs are started. Other values are
							// ignored, but the action still counts as handled.
							if (Uri.TryCreate(actionDescription.targetUrl, UriKind.Absolute, out targetUri) &&
								(targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps))
							{
								Process.Start(targetUri.AbsoluteUri);
							}

							retValue = true;
							break;

						case eActionDescription_Type.ShowDialogByDescription:
							// The result comes from the dialog manager, so a dialog that could not
							// be shown yields false.
							retValue = dlgManager.ShowDialog(actionDescription.DialogDescription, -1);
							break;
					}

				}
				catch (Exception ex)
				{
					Logger.Instance().DialogAPILog(LogLevels.l_ERR, "Error in GetAction: " + ex.Message);

				}
			});

			return retValue;
		}


		//---------------------------------------------------------------------------------------------------------------------
		#region NotifyAfterStandStill 
		//---------------------------------------------------------------------------------------------------------------------

		public void NotifyAfterActivity(Action actionToTake, bool autoStopTimer = true)
		{
			// Delegates only once the delay handler reports itself initialized; otherwise the call
			// does nothing.
			if (data != null && data.delayHandler != null && data.delayHandler.isInited)
			{
				data.delayHandler.NotifyAfterActivity(actionToTake, autoStopTimer);
			}
		}

		public void StopNotifyingAfterActivity()
		{
			if (data != null && data.delayHandler != null && data.delayHandler.isInited)
			{
				data.delayHandler.StopNotifyingAfterActivity();
			}

		}


		#endregion NotifyAfterStandStill


		public void DoProprietaryWindowPositioning(Window wnd, object sizeData, object positionData, bool isFrameless)
		{
			if (dlgManager != null && wnd != null)
			{
				// The size and position arguments are cast with as, so values of other types reach
				// the dialog manager as null.
				dlgManager.SizeAndPositionWindow(wnd, sizeData as DialogSize, positionData as DialogPos, isFrameless);
			}
		}




		//---------------------------------------------------------------------------------------------------------------------
		#region test application support
		//---------------------------------------------------------------------------------------------------------------------

		public CClientInfo getClientInfoForTestApp(ciReason mainReason)
		{
			// Before init, data is null and is passed on as it is.
			return new CClientInfo(mainReason, data);

		}

		#endregion test application support
		//---------------------------------------------------------------------------------------------------------------------

		public bool UpdateBlockHasBuyNow()
		{
			// True only when a buy-now section exists in the stored block.
			if (data == null || data.updateBlock == null || data.updateBlock.Buynow == null)
			{
				return false;
			}

			return true;
		}

		#region Stashimi feature restriction handling
		//---------------------------------------------------------------------------------------------------------------------

		private void StashPC_BuyNow(int feature)
		{
			// The separator depends on whether the configured URL already holds a query. A URL
			// without '?' gets '?aid=…&feature=3'; one with '?' gets '&aid=…&feature=3'.
			string separator = data.rsConfig.getCommonConfig().getStashBuyNowURL().Contains("?") ? "&" : "?";
			string url = data.rsConfig.getCommonConfig().getStashBuyNowURL() + separator + "aid=" + ConfigUpdate.Instance.AffiliateId + "&feature=" + feature.ToString();

			dlgManager.ShowStashimiIAMDialog(url);
		}


		//---------------------------------------------------------------------------------------------------------------------
		#endregion Stashimi feature restriction handling
		//---------------------------------------------------------------------------------------------------------------------
	}
}
