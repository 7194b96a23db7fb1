using System;
using System.Windows;
using System.Windows.Interop;
using ManagedInterfaces;
using System.Runtime.InteropServices;
using Dialog_API;
using BelsaTra.Utils;

namespace IxroVex
{
    /// <summary>
    /// This class serves as the central point of all commands we expose to the controls and to the applications
    /// + to the tray icon and stash taskbar icon 
    /// They are based on on implementation in the main window and in ItormeraNotifier
    /// </summary>
    public class MainWndCommands : ITormeraNotifierListener
    {
        /// <summary>
        /// Single shared instance built by the static constructor; Initialize must run before any
        /// command that uses the window or kernel.
        /// </summary>
        public static MainWndCommands Instance
        {
            get;
            private set;
        }
        /// <summary>
        /// The static constructor runs once per AppDomain, so there is only ever one instance.
        /// </summary>
        static MainWndCommands()
        {
            Instance = new MainWndCommands();
        }

        /// <summary>
        /// Chosen from the common config in Initialize and written back by ChangeMinimizeBehavior.
        /// </summary>
        public enum MinimizeBehavior
        {
            MinimizeBehavior_MinimizeInTaskBar,
            MinimizeBehavior_MinimizeInTray
        };

        /// <summary>
        /// Win32 message that asks a window to close through its normal close path.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;

        //needed commands
        private MainWndBase mainWnd;
        /// <summary>
        /// All fields stay null until Initialize; only ShowBuyNowDialog and StopAll check for null.
        /// </summary>
        private ITormeraKernel tormeraKernel;
        private ILicenseManager licenseManager;

        private ITormeraTrayIcon tormeraTrayIcon;
        private MinimizeBehavior minimizeBehavior;
        /// <summary>
        /// Captured in Initialize, before any command changes the window.
        /// </summary>
        private System.Windows.WindowStyle originalWindowStyle;
        
        /// <summary>
        /// Starts false; the property raises the changed event only when the value really changes.
        /// </summary>
        private bool stopAllCommandAvailable;
        #region UI elements API 

        /// <summary>
        /// Registers this object as a notifier listener, so the notifier callbacks can arrive as
        /// soon as this returns.
        /// </summary>
        public void Initialize(MainWndBase mainWnd, ITormeraKernel tormeraKernel, ILicenseManager licenseManager, ITormeraTrayIcon tormeraTrayIcon)
        {
            //just assignin properties to Singleton 
            this.mainWnd = mainWnd;
            this.tormeraKernel = tormeraKernel;
            this.licenseManager = licenseManager;
            this.tormeraTrayIcon = tormeraTrayIcon;

            // Must run after mainWnd is set; a null mainWnd throws here.
            originalWindowStyle = mainWnd.WindowStyle;
            // The tray setting is read once here; later changes have to go through
            // ChangeMinimizeBehavior to take effect.
            minimizeBehavior = tormeraKernel.GetTormeraInterfaces().getTormeraConfig().getCommonConfig().getMinimizeToTray() ? 
                MinimizeBehavior.MinimizeBehavior_MinimizeInTray : 
                MinimizeBehavior.MinimizeBehavior_MinimizeInTaskBar;

            // Last step, so notifications only arrive once the fields they use are set.
            tormeraKernel.addTormeraNotifierListener(this);
        }

        /// <summary>
        /// Brings the window back from any state, including hidden in the tray.
        /// </summary>
        public void Activate()
        {
            // Show is needed first because a hidden window cannot be restored or activated.
            if(!mainWnd.IsVisible)
                mainWnd.Show();

            // Restores a minimised window before activation so it gets focus.
            mainWnd.WindowState = WindowState.Normal;
            mainWnd.Activate();
            // Setting Topmost on and off at once brings the window in front of other windows
            // without leaving it always on top.
            mainWnd.Topmost = true;
            mainWnd.Topmost = false;
            // Undoes the taskbar hiding done by Minimize in tray mode.
            mainWnd.ShowInTaskbar = true;
        }


        /// <summary>
        /// The window is activated first so the buy dialog opens over a visible main window.
        /// </summary>
        public void ShowBuyNowDialog()
        {
            Activate();
            if (licenseManager != null)
                licenseManager.openBuyNowDialog();
        }

        /// <summary>
        /// Activates first so the update dialog appears over the restored main window.
        /// </summary>
        public void activateAndShowUpdateDialog()
        {
            Activate();
            DialogAPI.Instance.ShowUpdateDialog();
        }

        /// <summary>
        /// Does nothing if Initialize has not run.
        /// </summary>
        public void StopAll()
        {
            if (tormeraKernel != null)
                tormeraKernel.onStopAllButtonClicked();
        }

        /// <summary>
        /// Setting the same value twice raises the event only once.
        /// </summary>
        public bool StopAllCommandAvailable
        {
            get { return stopAllCommandAvailable; }
            set
            {
                if (stopAllCommandAvailable != value)
                {
                    stopAllCommandAvailable = value;
                    raiseStopAllCommandAvailableChangedEvent();
                }
            }
        }

        /// <summary>
        /// In tray mode the tray icon is shown only when the notifier is not running, so the user
        /// never gets two icons for the same app.
        /// </summary>
        public void Minimize()
        {
            mainWnd.WindowState = WindowState.Minimized;
            //we need to hide the main window in taskbar if we are minimizing in tray, and show the tray icon if the notifier is not running
            if (minimizeBehavior == MinimizeBehavior.MinimizeBehavior_MinimizeInTray)
            {
                if (!tormeraKernel.IsTormeraNotifierRunning())
                    tormeraTrayIcon.Show();
                // Hides the taskbar button so only the tray entry is left for restoring.
                mainWnd.ShowInTaskbar = false;
            }
        }

        /// <summary>
        /// Saves the choice to the common config, so it survives a restart.
        /// </summary>
        public void ChangeMinimizeBehavior(MinimizeBehavior minimizeBehavior)
        {
            this.minimizeBehavior = minimizeBehavior;
            tormeraKernel.GetTormeraInterfaces().getTormeraConfig().getCommonConfig().setMinimizeToTray(minimizeBehavior == MinimizeBehavior.MinimizeBehavior_MinimizeInTray);

            //if we minimize the main window while we are minimizing it in tray, we need to hide it from the taskbar
            if(minimizeBehavior == MinimizeBehavior.MinimizeBehavior_MinimizeInTray && mainWnd.WindowState == WindowState.Minimized)
            {
                if (!tormeraKernel.IsTormeraNotifierRunning())
                    tormeraTrayIcon.Show();
                mainWnd.ShowInTaskbar = false;
            }
        }

        /// <summary>
        /// Cosing the whole thing
        /// </summary>
        public void Close()
        {
            //see http://stackoverflow.com/questions/767757/whats-a-good-way-to-close-a-wpf-application-if-a-modal-window-is-open
            if (ComponentDispatcher.IsThreadModal)
            {
                // While a modal dialog runs the main window cannot close, so every other window
                // gets WM_CLOSE first.
                foreach (Window wnd in Application.Current.Windows)
                {
                    if (wnd != mainWnd)
                    {
                        // PostMessage queues the close, so the dialogs shut down after this method
                        // returns.
                        HandleRef hr = new HandleRef(this, new WindowInteropHelper(wnd).Handle);
                        User32.PostMessage(hr, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                    }
                }
            }

            //disable shutdown question
            tormeraKernel.SetAskUserBeforeExitApp(false);
            //set flag that prevents kernel from preventing shutdown while stash is recording
            TormeraStatus.Instance.ShutDownInProgress = true;

            //problem to be solved: the native window is not closing.
            //so we try posting a WM_CLOSE message to the MO window, thus raising the native Win32 close event
            UIDispatcher.BeginInvoke(() =>
            {
                // Posted through the dispatcher so it is handled after the queued dialog closes,
                // and WM_CLOSE goes through the native close event that Close() alone did not
                // raise.
                HandleRef hr = new HandleRef(this, new WindowInteropHelper(mainWnd).Handle);
                User32.PostMessage(hr, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
                );
        }
        #endregion

        #region implementation of ITormeraNotifierListener interface (methods are acutally called from the notifier app)

        /// <summary>
        /// Raised only from the StopAllCommandAvailable setter, and only on a real change.
        /// </summary>
        private void raiseStopAllCommandAvailableChangedEvent()
        {
            if (StopAllCommandAvailableChangedEvent != null)
                StopAllCommandAvailableChangedEvent(this, new EventArgs());
        }
        /// <summary>
        /// Backing delegate for the custom add and remove below.
        /// </summary>
        private event EventHandler StopAllCommandAvailableChangedEvent;
        //created as a secure event raising
        public event EventHandler StopAllCommandAvailableChanged
        {
            // The first handler is assigned directly, so the field is never
            // locked while null.
            add
            {
                if (StopAllCommandAvailableChangedEvent != null)
                    lock (StopAllCommandAvailableChangedEvent) { this.StopAllCommandAvailableChangedEvent += value; }
                else
                    StopAllCommandAvailableChangedEvent = value;
            }

            // Removing while nothing is subscribed does nothing.
            remove
            {
                if (StopAllCommandAvailableChangedEvent != null)
                    lock (StopAllCommandAvailableChangedEvent) { this.StopAllCommandAvailableChangedEvent -= value; }
            }
        }

        /// <summary>
        /// Callbacks come from the notifier, so UI work is marshalled to the UI thread; the
        /// notifier's own icon takes over, so the tray icon is hidden.
        /// </summary>
        public void onTormeraNotifierStarted()
        {
            UIDispatcher.BeginInvoke(() =>
                {
                    if (minimizeBehavior == MinimizeBehavior.MinimizeBehavior_MinimizeInTray && mainWnd.WindowState == WindowState.Minimized)
                        tormeraTrayIcon.Hide();
                }
                );
        }

        /// <summary>
        /// When the notifier stops, the tray icon comes back so a window minimised to the tray can
        /// still be restored.
        /// </summary>
        public void onTormeraNotifierStopped()
        {
            UIDispatcher.BeginInvoke(() =>
                {
                    if (minimizeBehavior == MinimizeBehavior.MinimizeBehavior_MinimizeInTray && mainWnd.WindowState == WindowState.Minimized)
                        tormeraTrayIcon.Show();
                }
                );
        }

        /// <summary>
        /// Autostart changes need no UI reaction here.
        /// </summary>
        public void onTormeraNotifierAutoStartChanged()
        {
        }
        #endregion

    }
}
