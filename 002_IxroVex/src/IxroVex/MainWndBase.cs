using System;
using ManagedInterfaces;
using BelsaTra.RSControls;

namespace IxroVex
{
    /// <summary>
    /// This is the base class of the derived mainwindow, that is used by the commands and the gui itself. It contains the common interface (for example, what is inlcuded in each GUI
    /// (IR, MO, SC - the derived classes:
    /// #if !LEANBACK_UI... MainWindow
    /// else ...MainWindow_MO
    /// endif)
    /// BE AWARE!!!
    /// since this class is included in every GUI project in duplicate versions for SC,MO,TK/IR and for Standard/Ellemex, it MUST not include GUI dependent things
    /// </summary>
    public abstract class MainWndBase : WPFWindow
    {
        /// <summary>
        /// Chrome setup is split into a null and a real variant so derived windows can drop the
        /// custom frame, for example in full screen.
        /// </summary>
        public abstract void ApplyNullChrome();

        public abstract void ApplyChrome();

        /// <summary>
        /// Start and stop are kept as a pair; each StartThreadMonitor call is expected to be
        /// matched by StopThreadMonitor before closing.
        /// </summary>
        public abstract void StartThreadMonitor();
        public abstract void StopThreadMonitor();

        //for brand new users (very first opening), we need a delayed effect which closes left panel automatically on netbooks
        public abstract void OpenNavigationPaneOnNetbookDelayed();
        
        /// <summary>
        /// remember this has to wait for window init to catch the handle
        /// </summary>
        public abstract void SetHookForVideo();

        /// <summary>
        /// Recomputes the layout of the GUI areas after a size or state change.
        /// </summary>
        public abstract void relayout();

        
        /// <summary>
        /// Data model and business logic are passed as object so this base class stays free of GUI
        /// specific types.
        /// </summary>
        public abstract void AddDataModel(object dataModel);

        public abstract void AddBusinessLogic(object bussinessLogic);

       

        /// <summary>
        /// Title and logo resource keys depend on the product view, so the derived window resolves
        /// the keys against its own resources.
        /// </summary>
        public abstract void setViewDependentTitleAndResourceKeys(string title, string tormeraLogoKey, string tormeraLogoIconKey);


//don't use this directly, use the main window command MainWndCommands.Minimize()
        public abstract void MinimizeOrRestoreMainWndAsync(bool bMinimize);
        /// <summary>
        /// Runs asynchronously, so the window may not have moved yet when the call returns.
        /// </summary>
        public abstract void MoveMainWndToBottomRightAsync();
       

        /// <summary>
        /// Returns whether the tab switch happened; forceAllowTabSwitch lets the caller override
        /// the checks that can refuse a switch.
        /// </summary>
        public abstract bool switchTab(ETabButtonsSelection newTab, bool requestedFromBusinessLogic, bool sendStatistics, bool forceAllowTabSwitch);

        /// <summary>
        /// Pause and unpause are a pair; rotating backgrounds stay paused until
        /// UnPauseRotatingBackgrounds is called.
        /// </summary>
        public abstract void PauseRotatingBackgrounds();
        public abstract void UnPauseRotatingBackgrounds();

        /// <summary>
        /// registryZoom is the zoom percentage saved in the registry and sets the initial element
        /// sizes.
        /// </summary>
        public abstract void InitializeSizes(int registryZoom);

        /// <summary>
        /// lastPPQHeight restores the saved player height; isTormeraLight selects the reduced
        /// product layout.
        /// </summary>
        public abstract void OnMainWndLoaded(int lastPPQHeight, bool isTormeraLight);

        /// <summary>
        /// A null rRegistry means no saved position exists, so the derived window has to pick a
        /// default placement.
        /// </summary>
        public abstract void RepositionMainWindow(System.Windows.Rect? rRegistry, bool wantFullScreen);

        /// <summary>
        /// Static event, so handlers live for the whole process; subscribers that do not
        /// unsubscribe are kept alive.
        /// </summary>
        public static event Action SkinChangedEvent;

        /// <summary>
        /// Only derived windows can raise the event, after they have finished loading a new skin.
        /// </summary>
        protected static void OnSkinChanged()
        {
            // The null check avoids a NullReferenceException when nothing has subscribed.
            if (SkinChangedEvent != null)
                SkinChangedEvent();
        }

        /// <summary>
        /// Both methods are called after a license change so the buy and demo elements match the
        /// current license.
        /// </summary>
        public abstract void updateBuyNowButtonState();
        public abstract void updateDemoLinkState_OnLicenseChanged();

        /// <summary>
        /// Closes the window later rather than at once, so the current work can finish first.
        /// </summary>
        public abstract void DelayClose();


        /// <summary>
        /// Must run before the window closes so running work is stopped while the window is still
        /// alive.
        /// </summary>
        public abstract void stopBeforeClosing();

        /// <summary>
        /// Loading a skin is expected to end in OnSkinChanged so subscribers can refresh.
        /// </summary>
        public abstract void LoadWpfSkin();

        /// <summary>
        /// when the general zoom factor is changed in options, the guielements need a resize
        /// </summary>
        /// <param name="newPercent"></param>
        public abstract void ZoomHasChangeInOptions(int newPercent);

        /// <summary>
        /// reinits the navigation pane for UX options page
        /// </summary>
        /// <param name="tabSelectionModel"></param>
        public abstract void ReinitTabButtons(TabButtonSelectionModel tabSelectionModel);

        /// <summary>
        /// as from SelectTabForUXOptions, but slightly different
        /// </summary>
        /// <param name="tabSelection"></param>
        /// <param name="forceAllowTabSwitch"></param>
        public abstract bool SelectTab(ETabButtonsSelection tabSelection, bool forceAllowTabSwitch);

        /// <summary>
        /// Returns the entries the options page offers for the zoom factor.
        /// </summary>
        public abstract System.Collections.Generic.List<ZoomFactorStrings> getZoomFactorList();

        /// <summary>
        /// These dialogs are owned by the main window, so callers go through it rather than
        /// creating the dialogs themselves.
        /// </summary>
        public abstract void showStationsRestrictionsDialog();
        public abstract void showWishlistSettingsDialog();
        public abstract void showFilterSettingsAdvancedDialog();
        
        /// <summary>
        /// if fromOptions is null, always show dialog,
        /// if it has a value, use it to check if the dialog should be shown and save the option
        /// </summary>
        public abstract void ShowWishJobDialogSimple(object datamodel, bool? fromOptions);
        /// <summary>
        /// if fromOptions is null, always show dialog,
        /// if it has a value, use it to check if the dialog should be shown and save the option
        /// </summary>
        public abstract void ShowWishJobDialogAdvanced(object datamodel, bool? fromOptions);
        /// <summary>
        /// Returns the user's answer to the warning; parent owns the message box.
        /// </summary>
        public abstract bool ShowWishHuntingWarningMessage(System.Windows.Window parent);
    } 
}
