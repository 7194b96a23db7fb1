using System;
using System.Linq;
using System.Windows;
using ManagedInterfaces;
using Utils;

namespace IxroVex
{
    #region Main wnd status - MOved from XAML
    /// <summary>
    /// Singleton view model whose properties the main window binds to; computed properties depend
    /// on CurrentGuiState and are notified from its setter.
    /// </summary>
    public class MainWndStatus : BindableObject
    {
        #region singleton
        public static MainWndStatus Instance { get; private set; }
        /// <summary>
        /// startupSize is set before the instance is made, so MainWndStartupSize is valid as soon
        /// as Instance exists.
        /// </summary>
        static MainWndStatus()
        {
            startupSize = new Size(1480, 900);
            Instance = new MainWndStatus();
        }
        #endregion

        private MainWndStatus()
        {
            //some initial setup
            IsVelmeDexVersion = false;
            IsVelmeDexRemix = false;

            // Checked once at startup; later installs or uninstalls are not picked up.
            IsThereAnyOlderVersion = PreviousVersionHelper.IsThere_Any_TormeraVersionInstalled();
        }

        #region various VM bool properties holding the visibility of GUI elements
        private bool isLeftPanelWantedVisible = true;

        /// <summary>
        /// Assigned without notification, so bindings to this property never update.
        /// </summary>
        private EGuiState userGuiState;
        public EGuiState UserGuiState
        {
            get { return userGuiState; }
            set
            {
                if (userGuiState != value)
                {
                    this.userGuiState = value;
                    //we dont need notifications, because no one is interested in userGuiState
                }
            }
        }

        /// <summary>
        /// Starts as Both, with the tab area, the miniplayer and the splitter all visible.
        /// </summary>
        private EGuiState currentGuiState = EGuiState.Both;
        public EGuiState CurrentGuiState
        {
            get { return this.currentGuiState; }
            set
            {
                if (this.currentGuiState != value)
                {
                    // Every computed property that reads currentGuiState is notified here; a new
                    // one must be added to this list or its bindings go stale.
                    this.currentGuiState = value;

                    //notify the updates for all levels:
                    //tab area
                    Notify("IsTabsAreaVisible");
                    //miniplayer
                    Notify("IsMPAreaVisible");

                    //for now just mention it
                    Notify("IsTormeraLogoVisible");

                    // Both of these are true only in the Both state.
                    Notify("AreHideMPAndHideTabsButtonsVisible");
                    Notify("IsMPTabsSplitterVisible");

                    //item display
                    Notify("IsMiniplayerOnly");
                    // True for TabsMaximized and ItemDisplayOnly.
                    Notify("IsItemDisplayInTabArea");

                    //menu items
                    Notify("IsButtonShowLeftPanelVisible");
                    // These button flags also depend on the left panel fields, so those setters
                    // notify them too.
                    Notify("IsButtonHideLeftPanelVisible");
                    Notify("IsButtonShowTabsVisible");
                    Notify("IsButtonShowMPVisible");
                    Notify("IsButtonUnfoldFromFakeMPVisible");
                }
            }
        }

        private bool isMaximized = false;
        public bool IsMaximized
        {
            get { return isMaximized; }
            // AreHideMPAndHideTabsButtonsVisible is notified as well, although its getter only
            // reads currentGuiState.
            set { SetAndNotify(ref isMaximized, value, "IsMaximized", "AreHideMPAndHideTabsButtonsVisible"); }
        }

        //logo'll be invisible when we are in item display only or in miniplayer only mode
        public bool IsTormeraLogoVisible
        {
            get
            {
                // The logo is hidden in ItemDisplayOnly and MiniplayerOnly, and shown in every
                // other state.
                return !(this.currentGuiState == EGuiState.ItemDisplayOnly || this.currentGuiState == EGuiState.MiniplayerOnly);
            }
        }

        public bool AreHideMPAndHideTabsButtonsVisible
        {
            get
            {
                // Both sets of hide buttons are shown only while tabs and miniplayer are both on
                // screen.
                return this.currentGuiState == EGuiState.Both;
            }
        }

        public bool IsMiniplayerOnly
        {
            get
            {
                // Computed from currentGuiState; raised through the CurrentGuiState setter.
                return this.currentGuiState == EGuiState.MiniplayerOnly;
            }
        }

        /// <summary>
        /// Whether or not the button that shows the left panel is visible, depends on several moments:
        /// - whether left panel is currently visible
        /// - whether we are currently displaying item only
        /// - whether left panel is wanted to be visible
        /// </summary>
        public bool IsButtonShowLeftPanelVisible
        {
            get
            {
                //if we are in item display only or in miniplayer only mode, we dont want to show buttons ever
                if (this.currentGuiState == EGuiState.ItemDisplayOnly ||
                    this.currentGuiState == EGuiState.MiniplayerOnly)
                    return false;

                //in other cases, the Show left panel button is visible only if the left panel is neither wanted nor visible
                return !isLeftPanelWantedVisible && !isLeftPanelVisible;
            }
        }

        /// <summary>
        /// Whether or not the button that hides the left panel is visible, depends on several moments:
        /// - whether left panel is currently visible
        /// - whether we are currently displaying item only
        /// </summary>
        public bool IsButtonHideLeftPanelVisible
        {
            get
            {
                //if we are in item display only OR in miniplayer only mode, we dont want to show buttons ever
                if (this.currentGuiState == EGuiState.ItemDisplayOnly ||
                    this.currentGuiState == EGuiState.MiniplayerOnly)
                    return false;
                else
                    return isLeftPanelVisible;
            }
        }

        /// <summary>
        /// Whether or not the button that shows the TabsArea is visible, depender on the current hiding conditions
        /// </summary>
        public bool IsButtonShowTabsVisible
        {
            // Shown only in MiniplayerOnly, the one state where the tabs area is hidden.
            get { return this.currentGuiState == EGuiState.MiniplayerOnly; }
        }

        /// <summary>
        /// Whether or not the button that shows the Minplayer area is visible, depender on the current hiding conditions
        /// </summary>
        public bool IsButtonShowMPVisible
        {
            // Shown only in TabsMaximized, where the miniplayer area is hidden.
            get { return this.currentGuiState == EGuiState.TabsMaximized; }
        }

        /// <summary>
        /// Shown only in ItemDisplayOnly, to leave that reduced view.
        /// </summary>
        public bool IsButtonUnfoldFromFakeMPVisible
        {
            get { return this.currentGuiState == EGuiState.ItemDisplayOnly; }
        }

        public bool IsItemDisplayInTabArea
        {
            // In these two states the item display sits inside the tab area rather than the
            // miniplayer.
            get { return this.CurrentGuiState == EGuiState.TabsMaximized || this.CurrentGuiState == EGuiState.ItemDisplayOnly; }
        }

        public bool IsLeftPanelWantedVisible
        {
            get { return this.isLeftPanelWantedVisible; }
            set
            {
                // Only the show button depends on this flag, so it is the only property notified.
                if (isLeftPanelWantedVisible != value)
                {
                    isLeftPanelWantedVisible = value;
                    //see comments on IsButtonShowLeftPanelVisible
                    Notify("IsButtonShowLeftPanelVisible");
                }
            }
        }

        /// <summary>
        /// Defines, whether the left panel should be trough IsVisibleBinding visible or invisible.
        /// </summary>
        private bool isLeftPanelVisible = true;
        /// <summary>
        /// Starts true together with isLeftPanelWantedVisible, so neither show nor hide button
        /// logic begins in a mixed state.
        /// </summary>
        public bool IsLeftPanelVisible
        {
            get
            {
                return this.isLeftPanelVisible;
            }

            set
            {
                //only change status and trigger UI change if the property (new value) is different than the last one (old value)
                if (this.isLeftPanelVisible != value)
                {
                    // Both button flags read this field, so both are notified after the change.
                    this.isLeftPanelVisible = value;

                    //notify the left panel for hit test change
                    Notify("IsLeftPanelVisible");

                    //to have the left buttons updated
                    Notify("IsButtonShowLeftPanelVisible");
                    Notify("IsButtonHideLeftPanelVisible");
                }
            }
        }


        //these are calculated properties!

        /// <summary>
        /// Whether the tabs area is visible
        /// </summary>
        public bool IsTabsAreaVisible
        {
            // The tabs area is hidden only in MiniplayerOnly.
            get { return this.currentGuiState != EGuiState.MiniplayerOnly; }
        }

        /// <summary>
        /// Whether the Miniplayer area is visible
        /// </summary>
        public bool IsMPAreaVisible
        {
            get 
            {
                // Hidden in TabsMaximized and ItemDisplayOnly.
                return this.currentGuiState == EGuiState.Both || 
                       this.currentGuiState == EGuiState.MiniplayerOnly; 
            }
        }

        public bool IsMPTabsSplitterVisible
        {
            get {
                // The splitter only makes sense while both areas share the window.
                return this.currentGuiState == EGuiState.Both;
            }
        }

        //Child constraints // should be in HTMLItemDisplay - but created before it, the notification hould be grabbed there
        public double HeightOfTabItemDisplay { get; set; }
        public double HeightOfMPItemDisplay { get; set; }
        
        #endregion

        /// <summary>
        /// MiniplayerGridDesiredWidth
        /// </summary>
        public int MiniplayerGridDesiredWidth
        {
            get;
            set;
        }

        /// <summary>
        /// The main window's rect that was last time visible (ie maximized, ie the one from registry)
        /// </summary>
        public Rect MainWndRect
        {
            get;
            set;
        }

        /// <summary>
        /// The main window's rect that was last time visible, with resized browser, ie a rect that later, when restored is applied to show only the item display without the tabs
        /// </summary>
        public Rect MainWndItemDisplayOnlyRect
        {
            get;
            set;
        }

        /// <summary>
        /// The enum value currently selected in the navigationpanel in the left
        /// </summary>
        private ETabButtonsSelection currentTabSelection;

        /// <summary>
        /// The four panel flags are set on every assignment, even an unchanged one; their setters
        /// only notify real changes.
        /// </summary>
        public ETabButtonsSelection CurrentTabSelection
        {
            get { return this.currentTabSelection; }

            set
            {
                switch (value)
                {
                    // The three MO tabs show only the MO tabs panel.
                    case ETabButtonsSelection.MORecord:
                    case ETabButtonsSelection.MOBrowse:
                    case ETabButtonsSelection.MOConvert:
                        this.IsNormalTabsPanelVisible = false;
                        this.IsNoSelectionPanelVisible = false;
                        this.IsPlaylistTabVisible = false;
                        this.IsMOTabsPanelVisible = true;
                        break;

                    // ProgramInfo is the one case that shows the normal tabs panel together with
                    // the no-selection panel.
                    case ETabButtonsSelection.ProgramInfo:
                        this.IsNormalTabsPanelVisible = true;
                        this.IsNoSelectionPanelVisible = true;
                        this.IsPlaylistTabVisible = false;
                        this.IsMOTabsPanelVisible = false;
                        break;

                    case ETabButtonsSelection.MyPlaylist:
                        this.IsNormalTabsPanelVisible = false;
                        this.IsNoSelectionPanelVisible = false;
                        this.IsPlaylistTabVisible = true;
                        this.IsMOTabsPanelVisible = false;
                        break;

                    // Every other tab, including Autotranscode, shows only the normal tabs panel.
                    default:
                        this.IsNormalTabsPanelVisible = true;
                        this.IsNoSelectionPanelVisible = false;
                        this.IsPlaylistTabVisible = false;
                        this.IsMOTabsPanelVisible = false;
                        break;
                }

                // Panel flags are updated before this check, so CurrentTabSelection is notified
                // after them.
                if (currentTabSelection != value)
                {
                    currentTabSelection = value;
                    Notify("CurrentTabSelection");

                    //See explanation in declaration
                    IsPPQAllowed = (currentTabSelection != ETabButtonsSelection.Autotranscode);
                }
            }
        }

        /// <summary>
        /// All four panel flags start true until the first tab selection sets them.
        /// </summary>
        private bool isNoSelectionPanelVisible = true;
        public bool IsNoSelectionPanelVisible
        {
            get { return this.isNoSelectionPanelVisible; }

            set
            {
                SetAndNotify(ref isNoSelectionPanelVisible, value, "IsNoSelectionPanelVisible");
            }
        }

        private bool isNormalTabsPanelVisible = true;

        public bool IsNormalTabsPanelVisible
        {
            get { return this.isNormalTabsPanelVisible; }
            set
            { SetAndNotify(ref isNormalTabsPanelVisible, value, "IsNormalTabsPanelVisible"); }
        }

        private bool isMOTabsPanelVisible = true;

        public bool IsMOTabsPanelVisible
        {
            get { return this.isMOTabsPanelVisible; }
            set
            { SetAndNotify(ref isMOTabsPanelVisible, value, "IsMOTabsPanelVisible"); }
        }

        private bool isPlaylistTabVisible = true; 
        /// <summary>
        /// for myplaylist there is a separate content dsiplay and the panel should be switched on/off depending on the tab
        /// </summary>
        public bool IsPlaylistTabVisible
        {
            get { return this.isPlaylistTabVisible; }
            set
            { SetAndNotify(ref isPlaylistTabVisible, value, "IsPlaylistTabVisible"); }
        }

        private bool isPPQAllowed = true;
        /// <summary>
        /// This will bind to Visible enum property in xaml - but we made it as Hidden (wants to take space), so it will not fire the VisibilityToBoolean...
        /// We need notification to hide PPQPlayer in method: MainWindow.BindableObject_PropertyChanged
        /// </summary>
        public bool IsPPQAllowed
        {
            get { return this.isPPQAllowed; }
            set
            {
                SetAndNotify(ref isPPQAllowed, value, "IsPPQAllowed");
            }
        }

        /// <summary>
        /// cannot capture anything, no licenses, used for sample content
        /// </summary>
        private bool cannotRecordAnything = false;
        public bool CannotRecordAnything
        {
            get { return this.cannotRecordAnything; }
            set
            {
                SetAndNotify(ref cannotRecordAnything, value, "CannotRecordAnything");
            }
        }

        /// <summary>
        /// Empty by default; bindings get no notification until a device name is set.
        /// </summary>
        private string unavailableDeviceName = string.Empty;
        public string UnavailableDeviceName
        {
            get { return this.unavailableDeviceName; }
            set
            {
                SetAndNotify(ref unavailableDeviceName, value, "UnavailableDeviceName");
            }
        }

        /// <summary>
        /// Plain property without notification; bindings read it only once.
        /// </summary>
        public bool IsStandard { get; set; }

        private bool isEllemexVersion = false;
        public bool IsEllemexVersion
        {
            get
            {
                return this.isEllemexVersion;
            }
            set
            {
                SetAndNotify(ref isEllemexVersion, value, "IsEllemexVersion");
            }
        }

        /// <summary>
        /// Plain properties without notification, so AppNameForGui is not refreshed when they
        /// change.
        /// </summary>
        public bool IsVelmeDexVersion { get; set; }

        public bool IsVelmeDexRemix { get; set; }

        private bool isThreeKingsVersion = false;
        public bool IsThreeKingsVersion
        {
            get
            {
                return this.isThreeKingsVersion;
            }
            set
            {
                SetAndNotify(ref isThreeKingsVersion, value, "IsThreeKingsVersion");
            }
        }

        private bool isEncodingProfilesButtonDisabled = false;
        public bool IsEncodingProfilesButtonDisabled
        {
            get
            {
                return this.isEncodingProfilesButtonDisabled;
            }
            set
            {
                SetAndNotify(ref isEncodingProfilesButtonDisabled, value, "IsEncodingProfilesButtonDisabled");
            }
        }

        /// <summary>
        /// Not notified; bindings keep the first value they read.
        /// </summary>
        public string AppNameForGui
        {
            get
            {
                // VelmeDex takes precedence over the StashPC check, and the Remix flag picks
                // between its two names.
                if (this.IsVelmeDexVersion)
                {
                    if (!MainWndStatus.Instance.IsVelmeDexRemix)
                        return "Harbor Stream";
                    else
                        return "Harbor Studio Plus";
                }
                else if (TormeraInfo.Instance.IsStashPC)
                    return "Music Recorder";
                else
                    return "Tormera";
            }
        }

        //These two properties are made public, so as to make the images from the dll's resetable only.
        /// <summary>
        /// IconSetName
        /// </summary>
        private string iconSetName = "Dark"; //by default the icon set with dark backgrounds - begin;
        /// <summary>
        /// Setting this raises no notification; images have to be reset by the caller.
        /// </summary>
        public string IconSetName
        {
            get { return this.iconSetName; }
            set { this.iconSetName = value; }
        }

        public double NetbookPanelHeight
        {
            get;
            set;
        }

        public enum eItemDisplayPosition
        {
            Miniplayer,
            Tab,
            ItemDisplayOnly
        };
        /// <summary>
        /// Stored without notification; the business logic sets it and reads it back between
        /// resizes.
        /// </summary>
        private eItemDisplayPosition itemDisplayPosition;
        public eItemDisplayPosition ItemDisplayPosition
        {
            get { return this.itemDisplayPosition; }
            set
            {
                /* This is only a variable which is used for evaluation between resizes. Deciding if the item display has to move out of the tabs to the miniplayer
                 * is COMING from the BUSINESS logic not from the MIAN WINDOW private LOGIC! So it's up to the business logic to decide where to put it and this
                 * to memorize the latest change don't HAVE TO run in the mainwindow, but is driven from outside by the business logic.
                 */
                this.itemDisplayPosition = value;
            }
        }

        /// <summary>
        /// the actual space available for the itemdsiplay when it is displayed in the tab area
        /// </summary>
        public double MaxHeightAvailableForEmbeddedItemDisplay { get; set; }

        /// <summary>
        /// flag if right window system buttons are not hidden and width of 1280 is enforced (might have more width)
        /// </summary>
        private bool isWin8TouchMode;
        /// <summary>
        /// flag if right window system buttons are not hidden and width of 1280 is enforced (might have more width)
        /// </summary>
        public bool IsWin8TouchMode
        {
            get { return isWin8TouchMode; }
            set
            {
                SetAndNotify(ref isWin8TouchMode, value, "IsWin8TouchMode");
            }
        }

        /// <summary>
        /// used for stats - how many times was the tormera screen shown during the execution of application
        /// </summary>
        private bool cytaRoWasDisplayed;
        /// <summary>
        /// Raised at most once per run, on the first true assignment.
        /// </summary>
        public event Action CytaRoWasDisplayedEvent = null;
        /// <summary>
        /// used for stats - how many times was the tormera screen shown during the execution of application
        /// </summary>
        public bool CytaRoWasDisplayed
        {
            get { return cytaRoWasDisplayed; }
            set
            {
                // Setting false, or true a second time, does nothing, so the flag never goes back
                // to false.
                if (value && !cytaRoWasDisplayed)
                {
                    cytaRoWasDisplayed = true;
                    if (CytaRoWasDisplayedEvent != null)
                        CytaRoWasDisplayedEvent();
                }
            }
        }
        private static Size startupSize;

        public Size MainWndStartupSize
        {
            // Always the fixed 1480 x 900 size set in the static constructor.
            get { return MainWndStatus.startupSize; }
        }

        /// <summary>
        /// capture session window related - show Instruction control 
        /// </summary>
        private bool captureSessionWindows_ShowInstructions = true;
        public bool CaptureSessionWindows_ShowInstructions
        {
            get { return this.captureSessionWindows_ShowInstructions; }
            set
            {
                // The button state is derived from this flag, so both are notified.
                SetAndNotify(ref captureSessionWindows_ShowInstructions, value, "CaptureSessionWindows_ShowInstructions", "CaptureSessionWindows_InstructionsButtonState");
            }
        }

        public int CaptureSessionWindows_InstructionsButtonState
        {
            get
            {
                // 0 while instructions are shown, 1 while hidden.
                return this.captureSessionWindows_ShowInstructions ? 0 : 1;
            }
        }

        /// <summary>
        /// capture session window related - show Performance monitor 
        /// </summary>
        private bool captureSessionWindows_ShowPerformanceMonitor = true;
        public bool CaptureSessionWindows_ShowPerformanceMonitor
        {
            get { return this.captureSessionWindows_ShowPerformanceMonitor; }
            set
            {
                // The button state is derived from this flag, so both are notified.
                SetAndNotify(ref captureSessionWindows_ShowPerformanceMonitor, value, "CaptureSessionWindows_ShowPerformanceMonitor", "CaptureSessionWindows_PerformanceMonitorButtonState");
            }
        }

        public int CaptureSessionWindows_PerformanceMonitorButtonState
        {
            get
            {
                // 0 while the monitor is shown, 1 while hidden.
                return this.captureSessionWindows_ShowPerformanceMonitor ? 0 : 1;
            }
        }

        /// <summary>
        /// capture session window related - show Performance issue part 
        /// </summary>
        private bool captureSession_PerformanceIssue = false;
        public bool CaptureSession_PerformanceIssue
        {
            get { return this.captureSession_PerformanceIssue; }
            set
            {
                SetAndNotify(ref captureSession_PerformanceIssue, value, "CaptureSession_PerformanceIssue");
            }
        }

        /// <summary>
        /// capture session window related - was resolution when last capture session was cancelled of type PerformanceIssue
        /// </summary>
        public int CaptureSession_ResolutionWhenVideoFailed { get; set; }
        
        /// <summary>
        /// capture session window related - show encoding error part 
        /// </summary>
        private bool captureSession_EncodingError = false;
        public bool CaptureSession_EncodingError
        {
            get { return this.captureSession_EncodingError; }
            set
            {
                SetAndNotify(ref captureSession_EncodingError, value, "CaptureSession_EncodingError");
            }
        }

        #region demo link
        private bool isDemoLinkVisible = false;
        /// <summary>
        /// flag if the demo link is visible
        /// </summary>
        public bool IsDemoLinkVisible
        {
            get { return isDemoLinkVisible; }
            set
            {
                SetAndNotify(ref isDemoLinkVisible, value, "IsDemoLinkVisible");
            }
        }


        private string demoLinkTabName = "";
        /// <summary>
        /// name of the tab the demo link belongs to
        /// </summary>
        public string DemoLinkTabName
        {
            get { return demoLinkTabName; }
            set
            {
                SetAndNotify(ref demoLinkTabName, value, "DemoLinkTabName");
            }
        }
        #endregion

        /// <summary>
        /// needed for stats
        /// </summary>
        public bool IsThereAnyOlderVersion { get; set; }
    }
    #endregion


    #region Tormera update dynamic button link
    /// <summary>
    /// Update button data shared by the GUI; all writes go through the lock so setDefaultTexts and
    /// updateState do not interleave.
    /// </summary>
    public class TormeraUpdateGuiData : BindableObject
    {
        private string caption = String.Empty;
        private string tooltip = String.Empty;

        public static TormeraUpdateGuiData Instance { get; private set; }

        /// <summary>
        /// TormeraUpdateGuiData
        /// </summary>
        static TormeraUpdateGuiData()
        {
            // The lock object is created before the instance, so it exists by the first call.
            lockSettings = new Object();
            Instance = new TormeraUpdateGuiData();
        }

        private TormeraUpdateGuiData()
        {
        }

        /// <summary>
        /// setDefaultTexts
        /// </summary>
        public void setDefaultTexts(string caption, string tooltip)
        {
            // Defaults only fill empty texts, so texts already set by updateState are kept.
            lock (lockSettings)
            {
                if (string.IsNullOrEmpty(this.Caption))
                    this.Caption = caption;
                if (string.IsNullOrEmpty(this.Tooltip))
                    this.Tooltip = tooltip;
            }
        }

        /// <summary>
        /// updateState
        /// </summary>
        public void updateState()
        {
            lock (lockSettings)
            {
                // IsVisible always follows the API; empty caption or tooltip keep the previous
                // text, so the defaults stay until real texts arrive.
                var data = Dialog_API.DialogAPI.Instance.GetUpdateButtonData();
                this.IsVisible = data.IsVisible;
                if (!string.IsNullOrEmpty(data.Caption))
                    this.Caption = data.Caption;
                if (!string.IsNullOrEmpty(data.Tooltip))
                    this.Tooltip = data.Tooltip;
            }
        }

        /// <summary>
        /// IsVisible
        /// </summary>
        public bool IsVisible
        {
            get { return this.isVisible; }
            private set
            {
                SetAndNotify(ref this.isVisible, value, "IsVisible");
            }
        }

        /// <summary>
        /// Caption
        /// </summary>
        public string Caption
        {
            get { return this.caption; }
            private set
            {
                SetAndNotify(ref this.caption, value, "Caption");
            }
        }

        /// <summary>
        /// Tooltip
        /// </summary>
        public string Tooltip
        {
            get { return this.tooltip; }
            private set
            {
                SetAndNotify(ref this.tooltip, value, "Tooltip");
            }
        }

        #region members
        /// <summary>
        /// Static lock shared by the single instance.
        /// </summary>
        static Object lockSettings;
        private bool isVisible;
        #endregion
    }
    #endregion

    
    /// <summary>
    /// Unit labels with built-in English defaults; init methods replace them with translations.
    /// </summary>
    public class TranslatableStrings
    {
        public static TranslatableStrings Instance { get; private set; }
        static TranslatableStrings()
        {
            // Defaults are set in the constructor, so the labels are usable before any init call.
            Instance = new TranslatableStrings();
        }

        private TranslatableStrings()
        {
            //set the default values
            Kilobytes = "KB";
            Megabytes = "MB";
            Gigabytes = "GB";

            Minutes = "min";
            Hours = "h";
        }

        #region Data amount format limits
        public string Kilobytes { get; private set; }
        public string Megabytes { get; private set; }
        public string Gigabytes { get; private set; }

        public void initDataAmountStrings(string kb, string mb, string gb)
        {
            // Null or empty arguments keep the current label, so a partial translation falls back
            // per unit.
            if (!string.IsNullOrEmpty(kb))
                this.Kilobytes = kb;
            if (!string.IsNullOrEmpty(mb))
                this.Megabytes = mb;
            if (!string.IsNullOrEmpty(gb))
                this.Gigabytes = gb;
        }

        /// <summary>
        /// Input is in megabytes. With 1024: 500 gives "500 MB", 1536 gives "1.5 GB", 2048 gives "2
        /// GB"; Kilobytes is never used here.
        /// </summary>
        public string getFormattedAmountLimit(int megabytes, bool use1024or1000)
        {
            string result;

            // use1024or1000 true means binary units, false means decimal units.
            double dividingValue = (use1024or1000) ? 1024 : 1000;
            // Negative values always fall below the limit and print as megabytes.
            if (megabytes < dividingValue)
                result = megabytes.ToString("0 ") + this.Megabytes;
            else
                result = ((double)megabytes / dividingValue).ToString("#.# ") + this.Gigabytes;

            return result;
        }
        #endregion


        #region CurrentTimeSpanFormatLimits
        public string Minutes { get; private set; }
        public string Hours { get; private set; }

        /// <summary>
        /// Null or empty arguments keep the current label.
        /// </summary>
        public void initTimeSpanFormatStrings(string minutes, string hours)
        {
            if (!string.IsNullOrEmpty(minutes))
                this.Minutes = minutes;
            if (!string.IsNullOrEmpty(hours))
                this.Hours = hours;
        }

        /// <summary>
        /// Takes an int of minutes and returns a formatted string like: "10 min" or "1.5 h" 
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        public string getFormattedTimeSpan(int minutes)
        {
 	        // 45 gives "45 min", 90 gives "1.5 h", 120 gives "2 h"; "#.#" drops a trailing zero
 	        // and keeps at most one decimal.
 	        string result;

            double dividingValue = 60;
            if (minutes < dividingValue)
                result = minutes.ToString("0 ") + this.Minutes;
            else
                result = ((double)minutes / dividingValue).ToString("#.# ") + this.Hours;

            return result;
        }
        #endregion
    }
}
