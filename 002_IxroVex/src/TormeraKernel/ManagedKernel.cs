using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using BelsaTra.Utils;
using IxroVex;
using log4net.Config;
using ManagedConfig;
using ManagedInterfaces;

namespace TormeraKernel
{
	/// <summary>
	/// The program's kernel: log set-up, the single-instance check, the visible tabs, the component
	/// list and the end of the program. The window and splash part is in ManagedKernel.2.cs.
	/// </summary>
	public partial class ManagedKernel : TormeraKernelBase, ITormeraKernel
	{
		/// <summary> The command-line switch of the external launcher that starts the program hidden. </summary>
		public const string StartedHiddenByICESwitch = "/ice";
		private const string notifierProcessName = "TormeraNotifier";

		private readonly string[] commandLine = Environment.GetCommandLineArgs().Skip(1).ToArray();
		private readonly List<ITormeraNotifierListener> notifierListeners = new List<ITormeraNotifierListener>();
		private Mutex singleInstanceMutex;
		private DateTime mainEnteredTime = DateTime.Now;
		private bool askUserBeforeExitApp = true;

		/// <summary>
		/// Configures log4net from the file next to the program (watched for changes); without it the
		/// log goes to the console.
		/// </summary>
		public static void InitLog4net(string configFileName)
		{
			FileInfo file = new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, configFileName));
			var repository = log4net.LogManager.GetRepository(typeof(Logger).Assembly);
			if (file.Exists)
				XmlConfigurator.ConfigureAndWatch(repository, file);
			else
				BasicConfigurator.Configure(repository);
		}

		/// <summary>
		/// Fills the converters' tables: every country Windows knows, code to flag and to name.
		/// </summary>
		public static void InitCountryFlags(Dictionary<string, string> countryFlags, Dictionary<string, string> countryNames)
		{
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
			{
				RegionInfo region;
				try
				{
					region = new RegionInfo(culture.Name);
				}
				catch (ArgumentException)
				{
					continue;
				}
				string code = region.TwoLetterISORegionName;
				if (code.Length != 2 || !char.IsLetter(code[0]) || !char.IsLetter(code[1]) || countryNames.ContainsKey(code))
					continue;
				countryNames[code] = region.DisplayName;
				countryFlags[code] = char.ConvertFromUtf32(0x1F1E6 + char.ToUpperInvariant(code[0]) - 'A') + char.ConvertFromUtf32(0x1F1E6 + char.ToUpperInvariant(code[1]) - 'A');
			}
		}

		/// <summary>
		/// When Main was entered; the start-up times in the log count from here.
		/// </summary>
		public void SetMainEnteredTime(DateTime startTime, int tickCount)
		{
			mainEnteredTime = startTime;
			Logger.Instance().WriteLog(LogLevels.INFO, "Kernel: Main entered at " + startTime.ToString("HH:mm:ss.fff") + " (tick " + tickCount + ")");
		}

		public override bool IsStartedHiddenByICE()
		{
			return commandLine.Any(arg => arg.Equals(StartedHiddenByICESwitch, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Only one instance runs per user session: a second start finds the first one's mutex and refuses.
		/// </summary>
		public bool VerifyIfAppShouldStart()
		{
			bool createdNew;
			Mutex mutex = new Mutex(true, "Local\\Tormera_" + GenUtils.GetVelraTixGeneration(), out createdNew);
			if (!createdNew)
			{
				mutex.Dispose();
				Logger.Instance().WriteLog(LogLevels.INFO, "Kernel: another instance is running; this one does not start");
				return false;
			}
			singleInstanceMutex = mutex;
			return true;
		}

		/// <summary>
		/// Logs the screen's scale; WPF lays out in device-independent pixels itself.
		/// </summary>
		public void InitDPISettings()
		{
			using (System.Drawing.Graphics screen = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
				Logger.Instance().WriteLog(LogLevels.INFO, "Kernel: screen DPI " + screen.DpiX + " x " + screen.DpiY);
		}

		/// <summary>
		/// The program's tabs (TBS_WISHES to TBS_DVD; TBS_WISHES prints as its alias WISHES) less those
		/// hidden in VisibleTabsConfig.
		/// </summary>
		public TabButtonSelectionModel GetTabSelectionModel()
		{
			return new TabButtonSelectionModel(Enum.GetValues(typeof(ETabButtonsSelection)).Cast<ETabButtonsSelection>()
				.Where(tab => tab <= ETabButtonsSelection.TBS_DVD && !VisibleTabsConfig.Instance.GetTabHidden(tab.ToString())).Distinct());
		}

		/// <summary>
		/// Makes the program's data and temp folders; without them no component can start.
		/// </summary>
		public bool InitializeCurrentConfiguration()
		{
			if (tormeraConfig == null)
				return false;
			try
			{
				Directory.CreateDirectory(tormeraConfig.getCommonConfig().getCommonAppDataPath());
				Directory.CreateDirectory(tormeraConfig.getCommonConfig().getTempFolder());
				return true;
			}
			catch (Exception ex)
			{
				Logger.Instance().WriteLog(LogLevels.ERROR, "Kernel: the program's folders cannot be made: " + ex.Message);
				return false;
			}
		}

		public void AddComponentDlls(List<ITormeraComponent> components)
		{
			addComponents(components);
		}

		/// <summary>
		/// The command line holds no action the components carry out at start; the arguments are logged
		/// and the exit code is 0.
		/// </summary>
		public int executeCommandLineAtAppStart()
		{
			if (commandLine.Length > 0)
				Logger.Instance().WriteLog(LogLevels.INFO, "Kernel: command line: " + string.Join(" ", commandLine));
			return 0;
		}

		/// <summary>
		/// Logs the time from Main to the main window's first frame.
		/// </summary>
		public void StartShowDialogInitProfiling()
		{
			EventHandler firstFrame = null;
			firstFrame = (s, e) =>
			{
				System.Windows.Media.CompositionTarget.Rendering -= firstFrame;
				Logger.Instance().WriteLog(LogLevels.INFO, "Kernel: first frame " + (int)(DateTime.Now - mainEnteredTime).TotalMilliseconds + " ms after Main");
			};
			System.Windows.Media.CompositionTarget.Rendering += firstFrame;
		}

		public void DestroyAllComponentDlls()
		{
			removeAllComponents();
		}

		/// <summary>
		/// Lets the next instance start and flushes the log.
		/// </summary>
		public void ExitTormeraKernel()
		{
			if (singleInstanceMutex != null)
			{
				singleInstanceMutex.ReleaseMutex();
				singleInstanceMutex.Dispose();
				singleInstanceMutex = null;
			}
			Logger.Instance().WriteLog(LogLevels.INFO, "Kernel: exit after " + (int)(DateTime.Now - mainEnteredTime).TotalSeconds + " s");
		}

		/// <summary>
		/// The kernel itself receives the main window's GUI events.
		/// </summary>
		public ITormeraKernel GetGuiEventsHandler()
		{
			return this;
		}

		public ITormeraInterfaces GetTormeraInterfaces()
		{
			return tormeraInterfaces;
		}

		string ITormeraKernel.getOwnAppVersionString()
		{
			Assembly program = Assembly.GetEntryAssembly() ?? typeof(ManagedKernel).Assembly;
			return program.GetName().Version.ToString();
		}

		void ITormeraKernel.addTormeraNotifierListener(ITormeraNotifierListener listener)
		{
			notifierListeners.Add(listener);
		}

		/// <summary>
		/// The notifier is a separate program in the notification area.
		/// </summary>
		bool ITormeraKernel.IsTormeraNotifierRunning()
		{
			Process[] notifiers = Process.GetProcessesByName(notifierProcessName);
			foreach (Process notifier in notifiers)
				notifier.Dispose();
			return notifiers.Length > 0;
		}

		void ITormeraKernel.onStopAllButtonClicked()
		{
			notifyComponents(ETormeraNotifications.StopAllJobs);
		}

		void ITormeraKernel.SetAskUserBeforeExitApp(bool ask)
		{
			askUserBeforeExitApp = ask;
		}
	}
}
