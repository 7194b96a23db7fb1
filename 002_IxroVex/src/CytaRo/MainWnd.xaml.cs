using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using BelsaTra.RSControls;
using BelsaTra.Utils;
using GlobalPlayer;
using IxroVex;
using ManagedInterfaces;

namespace CytaRo
{
    /// <summary>
    /// The main window: a tab for every visible tab, each showing the business logics and data
    /// models linked to it.
    /// </summary>
    public partial class MainWnd : MainWndBase, IGUITabSelector
    {
        private const int WM_SYSCOMMAND = 0x0112, SC_SCREENSAVE = 0xF140, SC_MONITORPOWER = 0xF170;
        private static readonly int[] zoomSteps = { 80, 90, 100, 110, 125, 150 };
        private static readonly Brush[] backgrounds = { Brushes.WhiteSmoke, Brushes.AliceBlue, Brushes.Honeydew, Brushes.Linen };

        /// <summary> The kernel: it hears the GUI's requests (stop all jobs). </summary>
        private readonly ITormeraKernel guiEventsHandler;
        private readonly ITormeraInterfaces tormeraInterfaces;
        private readonly Dictionary<ETabButtonsSelection, ObservableCollection<object>> linkedObjects = new Dictionary<ETabButtonsSelection, ObservableCollection<object>>();
        private readonly DispatcherTimer backgroundTimer = new DispatcherTimer() { Interval = TimeSpan.FromMinutes(1) };
        private Timer threadMonitor;
        private DateTime lastUiAnswer;
        private int backgroundIndex;
        private int zoomPercent = 100;

        public MainWnd(ITormeraKernel guiEventsHandler, ITormeraInterfaces tormeraInterfaces)
        {
            this.guiEventsHandler = guiEventsHandler;
            this.tormeraInterfaces = tormeraInterfaces;
            InitializeComponent();
            backgroundTimer.Tick += (s, e) => Background = backgrounds[backgroundIndex = (backgroundIndex + 1) % backgrounds.Length];
            Background = backgrounds[0];
        }

        /// <summary>
        /// One tab for every tab the model allows, plus the music organizer, which is always there.
        /// </summary>
        public void InitializeTabs(TabButtonSelectionModel tabSelectionModel)
        {
            tabs.Items.Clear();
            foreach (ETabButtonsSelection tab in Enum.GetValues(typeof(ETabButtonsSelection)).Cast<ETabButtonsSelection>().Distinct())
            {
                // TBS_WISHES to TBS_DVD are the tabs; TBS_WISHES prints as its alias WISHES.
                if (tab != ETabButtonsSelection.MOBrowse && !(tab <= ETabButtonsSelection.TBS_DVD && tabSelectionModel.isValidTabSelection(tab)))
                    continue;
                ItemsControl content = new ItemsControl() { ItemsSource = linkedTo(tab), Margin = new Thickness(8) };
                tabs.Items.Add(new TabItem() { Header = tab == ETabButtonsSelection.MOBrowse ? "Music organizer" : tab.ToString().Replace("TBS_", string.Empty), Tag = tab, Content = new ScrollViewer() { Content = content } });
            }
        }

        private ObservableCollection<object> linkedTo(ETabButtonsSelection tab)
        {
            ObservableCollection<object> objects;
            if (!linkedObjects.TryGetValue(tab, out objects))
                linkedObjects[tab] = objects = new ObservableCollection<object>();
            return objects;
        }

        /// <summary>
        /// The tab an object belongs to, told by the namespace of its component.
        /// </summary>
        private static ETabButtonsSelection[] tabsOf(object linked)
        {
            switch (linked.GetType().Namespace)
            {
                case "MOP": case "MOPComponent": return new[] { ETabButtonsSelection.MOBrowse };
                case "Podcast": return new[] { ETabButtonsSelection.TBS_PODCAST };
                case "SearchMusic": return new[] { ETabButtonsSelection.TBS_SEARCH };
                case "Wishlist": return new[] { ETabButtonsSelection.TBS_WISHES };
                case "AutoRip": case "IxroVex.AutoRipContext": return new[] { ETabButtonsSelection.TBS_RADIO };
                case "MusicTelevision": case "IxroVex.Tabs": case "TVPrograms": return new[] { ETabButtonsSelection.TBS_TVPROGRAM };
                case "Converter": return new[] { ETabButtonsSelection.TBS_CONVERTER };
                case "DVDRip": return new[] { ETabButtonsSelection.TBS_DVD };
                case "Capture": return new[] { ETabButtonsSelection.TBS_PLAY, ETabButtonsSelection.TBS_PLAYING };
            }
            return new ETabButtonsSelection[0];
        }

        private void link(object linked)
        {
            if (linked == null)
                return;
            ETabButtonsSelection[] targets = tabsOf(linked);
            if (targets.Length == 0)
                Logger.Instance().WriteLog(LogLevels.WARN, "MainWnd: no tab shows " + linked.GetType().FullName);
            foreach (ETabButtonsSelection tab in targets)
                linkedTo(tab).Add(linked);
        }

        public override void AddDataModel(object dataModel)
        {
            link(dataModel);
        }

        public override void AddBusinessLogic(object bussinessLogic)
        {
            link(bussinessLogic);
        }

        private TabItem tabItem(ETabButtonsSelection tab)
        {
            return tabs.Items.OfType<TabItem>().FirstOrDefault(item => (ETabButtonsSelection)item.Tag == tab);
        }

        public void selectTab(ETabButtonsSelection tabSelection)
        {
            switchTab(tabSelection, true, false, false);
        }

        /// <summary>
        /// A tab this window does not show is refused; the same tab again is no switch.
        /// </summary>
        public override bool switchTab(ETabButtonsSelection newTab, bool requestedFromBusinessLogic, bool sendStatistics, bool forceAllowTabSwitch)
        {
            TabItem item = tabItem(newTab);
            if (item == null || (item.IsSelected && !forceAllowTabSwitch))
                return false;
            item.IsSelected = true;
            if (sendStatistics)
                Logger.Instance().WriteLog(LogLevels.INFO, "MainWnd: tab " + newTab + (requestedFromBusinessLogic ? " (by the program)" : " (by the user)"));
            return true;
        }

        public override bool SelectTab(ETabButtonsSelection tabSelection, bool forceAllowTabSwitch)
        {
            return switchTab(tabSelection, false, false, forceAllowTabSwitch);
        }

        public override void ReinitTabButtons(TabButtonSelectionModel tabSelectionModel)
        {
            object selected = tabs.SelectedItem is TabItem ? ((TabItem)tabs.SelectedItem).Tag : null;
            InitializeTabs(tabSelectionModel);
            if (selected == null || !SelectTab((ETabButtonsSelection)selected, true))
                tabs.SelectedIndex = 0;
        }

        public override void ApplyNullChrome()
        {
            WindowStyle = WindowStyle.None;
        }

        public override void ApplyChrome()
        {
            WindowStyle = WindowStyle.SingleBorderWindow;
        }

        /// <summary>
        /// Every second a stamp is posted to the UI thread; a stamp older than 5 s is logged as a hang.
        /// </summary>
        public override void StartThreadMonitor()
        {
            if (threadMonitor != null)
                return;
            lastUiAnswer = DateTime.Now;
            threadMonitor = new Timer(state =>
            {
                double silent = (DateTime.Now - lastUiAnswer).TotalSeconds;
                if (silent > 5)
                    Logger.Instance().WriteLog(LogLevels.WARN, "MainWnd: the UI thread has not answered for " + (int)silent + " s");
                Dispatcher.BeginInvoke(new Action(() => lastUiAnswer = DateTime.Now));
            }, null, 1000, 1000);
        }

        public override void StopThreadMonitor()
        {
            if (threadMonitor != null)
            {
                threadMonitor.Dispose();
                threadMonitor = null;
            }
        }

        /// <summary>
        /// On a small (netbook) screen the navigation moves from the left to the top a few seconds
        /// after the start, leaving the width to the tab.
        /// </summary>
        public override void OpenNavigationPaneOnNetbookDelayed()
        {
            if (SystemParameters.WorkArea.Height > 600)
                return;
            DispatcherTimer delay = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(3) };
            delay.Tick += (s, e) => { delay.Stop(); tabs.TabStripPlacement = Dock.Top; };
            delay.Start();
        }

        /// <summary>
        /// While this window is in front, the screen saver and the monitor power-off are refused so
        /// a video keeps showing.
        /// </summary>
        public override void SetHookForVideo()
        {
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (source == null)
                return;
            source.AddHook((IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) =>
            {
                int command = (int)wParam & 0xFFF0;
                if (msg == WM_SYSCOMMAND && (command == SC_SCREENSAVE || command == SC_MONITORPOWER) && IsActive && WindowState != WindowState.Minimized)
                    handled = true;
                return IntPtr.Zero;
            });
        }

        public override void relayout()
        {
            root.InvalidateMeasure();
            UpdateLayout();
        }

        public override void setViewDependentTitleAndResourceKeys(string title, string tormeraLogoKey, string tormeraLogoIconKey)
        {
            Title = title;
            logo.Source = TryFindResource(tormeraLogoKey) as ImageSource;
            ImageSource icon = TryFindResource(tormeraLogoIconKey) as ImageSource;
            if (icon != null)
                Icon = icon;
        }

        public override void MinimizeOrRestoreMainWndAsync(bool bMinimize)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                WindowState = bMinimize ? WindowState.Minimized : WindowState.Normal;
                if (!bMinimize)
                    Activate();
            }));
        }

        public override void MoveMainWndToBottomRightAsync()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                WindowState = WindowState.Normal;
                Left = SystemParameters.WorkArea.Right - ActualWidth;
                Top = SystemParameters.WorkArea.Bottom - ActualHeight;
            }));
        }

        public override void PauseRotatingBackgrounds()
        {
            backgroundTimer.Stop();
        }

        public override void UnPauseRotatingBackgrounds()
        {
            backgroundTimer.Start();
        }

        /// <summary>
        /// The zoom scales the whole content; the window grows with it as far as the screen allows.
        /// </summary>
        public override void InitializeSizes(int registryZoom)
        {
            applyZoom(registryZoom);
            Width = Math.Min(1000 * zoomPercent / 100.0, SystemParameters.WorkArea.Width);
            Height = Math.Min(700 * zoomPercent / 100.0, SystemParameters.WorkArea.Height);
        }

        public override void ZoomHasChangeInOptions(int newPercent)
        {
            applyZoom(newPercent);
            relayout();
        }

        private void applyZoom(int percent)
        {
            zoomPercent = percent < zoomSteps[0] || percent > zoomSteps[zoomSteps.Length - 1] ? 100 : percent;
            root.LayoutTransform = new ScaleTransform(zoomPercent / 100.0, zoomPercent / 100.0);
        }

        /// <summary>
        /// One entry per zoom step the window offers.
        /// </summary>
        public override List<ZoomFactorStrings> getZoomFactorList()
        {
            return zoomSteps.Select(step => new ZoomFactorStrings()).ToList();
        }

        /// <summary>
        /// The window has no post-processing area, so lastPPQHeight has nothing to size; the light
        /// edition gets the tabs on top.
        /// </summary>
        public override void OnMainWndLoaded(int lastPPQHeight, bool isTormeraLight)
        {
            if (isTormeraLight)
                tabs.TabStripPlacement = Dock.Top;
            if (tabs.SelectedIndex < 0 && tabs.Items.Count > 0)
                tabs.SelectedIndex = 0;
            updateBuyNowButtonState();
            updateDemoLinkState_OnLicenseChanged();
            SetHookForVideo();
            StartThreadMonitor();
            UnPauseRotatingBackgrounds();
        }

        /// <summary>
        /// A saved place that is still on a screen is taken again; otherwise the window is centred.
        /// </summary>
        public override void RepositionMainWindow(Rect? rRegistry, bool wantFullScreen)
        {
            Rect screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
            if (rRegistry.HasValue && !rRegistry.Value.IsEmpty && screen.IntersectsWith(rRegistry.Value))
            {
                WindowStartupLocation = WindowStartupLocation.Manual;
                Left = rRegistry.Value.Left;
                Top = rRegistry.Value.Top;
                Width = rRegistry.Value.Width;
                Height = rRegistry.Value.Height;
            }
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            WindowState = wantFullScreen ? WindowState.Maximized : WindowState.Normal;
        }

        /// <summary>
        /// A licence with a subscription hides the Buy now button.
        /// </summary>
        public override void updateBuyNowButtonState()
        {
            ILicenseManager licenseManager = tormeraInterfaces.getLicenseManager();
            buyNowButton.Visibility = licenseManager != null && licenseManager.IsLicenseContainingAbo() ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// The demo link shows while no licence is held.
        /// </summary>
        public override void updateDemoLinkState_OnLicenseChanged()
        {
            ILicenseManager licenseManager = tormeraInterfaces.getLicenseManager();
            demoLink.Visibility = licenseManager == null || licenseManager.getLicensesDetailedListSorted().Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void BuyNowButton_Click(object sender, RoutedEventArgs e)
        {
            ILicenseManager licenseManager = tormeraInterfaces.getLicenseManager();
            if (licenseManager != null)
                licenseManager.openBuyNowDialog();
        }

        /// <summary>
        /// Shown while anonymous: the login dialog, from which an account can also be created.
        /// </summary>
        private void SignInButton_Click(object sender, RoutedEventArgs e)
        {
            IxroVex.TormeraLogin login = tormeraInterfaces.getTormeraLogin() as IxroVex.TormeraLogin;
            if (login != null)
                login.openLogInDialog();
        }

        private void PlayerPlay_Click(object sender, RoutedEventArgs e)
        {
            PlayerControlCommands.Play();
        }

        private void PlayerPause_Click(object sender, RoutedEventArgs e)
        {
            PlayerControlCommands.Pause();
        }

        private void PlayerStop_Click(object sender, RoutedEventArgs e)
        {
            PlayerControlCommands.Stop();
        }

        private void PlayerNext_Click(object sender, RoutedEventArgs e)
        {
            PlayerControlCommands.Next();
        }

        private void PlayerPrevious_Click(object sender, RoutedEventArgs e)
        {
            PlayerControlCommands.Previous();
        }

        /// <summary>
        /// The position slider is in percent, as the player's seekTo takes it.
        /// </summary>
        private void PlayerPosition_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ItemPlayerBase player = GlobalPlayerControlsDataModel.Instance.getCurrentItemPlayer();
            if (player != null)
                player.seekTo(((Slider)sender).Value);
        }

        /// <summary>
        /// The AirPlay receiver chosen in the player bar gets what plays from now on; this computer (the
        /// empty name) only drops the receiver, so the player keeps the sound.
        /// </summary>
        private void AirplayDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string device = ((ComboBox)sender).SelectedItem as string;
            if (device != null && device != AirplayDataModel.Instance.CurrentAirplayDevice && AirplayBusinessLogic.Instance.useAirplayDevice(device))
                AirplayBusinessLogic.Instance.setCurrentPlayingItem(GlobalPlayerControlsDataModel.Instance.CurrentPlayingItem);
        }

        public override void DelayClose()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(Close));
        }

        /// <summary>
        /// The kernel stops every running job while the window still exists.
        /// </summary>
        public override void stopBeforeClosing()
        {
            guiEventsHandler.onStopAllButtonClicked();
        }

        /// <summary>
        /// The window's own closing handler, after the kernel's: unless the close was cancelled the
        /// monitor and the background rotation stop.
        /// </summary>
        public void MainWnd_Closing(object sender, CancelEventArgs e)
        {
            if (e.Cancel)
                return;
            StopThreadMonitor();
            PauseRotatingBackgrounds();
        }

        /// <summary>
        /// A skin is a resource dictionary file (Skin.xaml next to the program); without one the
        /// built-in look stays.
        /// </summary>
        public override void LoadWpfSkin()
        {
            string skinFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Skin.xaml");
            if (File.Exists(skinFile))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(skinFile))
                        Resources.MergedDictionaries.Add((ResourceDictionary)XamlReader.Load(stream));
                }
                catch (Exception ex)
                {
                    Logger.Instance().WriteLog(LogLevels.ERROR, "MainWnd: the skin cannot be loaded: " + ex.Message);
                    return;
                }
            }
            OnSkinChanged();
        }

        private void showLinkedDialog(string title, ETabButtonsSelection tab)
        {
            PlainDialog dialog = new PlainDialog(title, null);
            dialog.Add(null, new ItemsControl() { ItemsSource = linkedTo(tab) });
            dialog.Ask("Close");
        }

        public override void showStationsRestrictionsDialog()
        {
            showLinkedDialog("Stations restrictions", ETabButtonsSelection.TBS_RADIO);
        }

        public override void showWishlistSettingsDialog()
        {
            showLinkedDialog("Wishlist settings", ETabButtonsSelection.TBS_WISHES);
        }

        public override void showFilterSettingsAdvancedDialog()
        {
            showLinkedDialog("Filter settings", ETabButtonsSelection.TBS_RADIO);
        }

        public override void ShowWishJobDialogSimple(object datamodel, bool? fromOptions)
        {
            showWishJobDialog("Wish job", datamodel, fromOptions);
        }

        public override void ShowWishJobDialogAdvanced(object datamodel, bool? fromOptions)
        {
            showWishJobDialog("Wish job (advanced)", datamodel, fromOptions);
        }

        /// <summary>
        /// fromOptions false: the user chose not to see the dialog.
        /// </summary>
        private void showWishJobDialog(string title, object datamodel, bool? fromOptions)
        {
            if (fromOptions == false)
                return;
            PlainDialog dialog = new PlainDialog(title, null);
            dialog.Add(null, new ContentControl() { Content = datamodel });
            dialog.Ask("OK");
        }

        public override bool ShowWishHuntingWarningMessage(Window parent)
        {
            PlainDialog dialog = new PlainDialog("Wish hunting", "Wish hunting records your wishes from radio stations and the web for as long as it runs. Start it?");
            if (parent != null && parent.IsVisible)
                dialog.Owner = parent;
            return dialog.Ask("Yes", "No") == 0;
        }
    }
}
