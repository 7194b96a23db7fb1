/*
 * Turns a CDialogDescription into a visible dialog and runs follow-up work after it closes.
 * ShowDialog rejects a request when the description is incomplete, another window is tracked or a
 * critical operation runs. It then dispatches on dialog_type to a buy-now, custom web, license or
 * bubble dialog. Windows go through ShowModalOrModeless, which records the tracked window, and
 * AfterDialogClose clears it. AfterDialogClose then starts a requested update or the action queued
 * by SetAfterCloseActionID on the UI dispatcher. SizeAndPositionWindow computes a size and
 * position, and most of its placement is deferred through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using ManagedInterfaces;
using BelsaTra.Utils;
using RSControls.DialogHelperWnd;
using IxroVex;
using IxroVex.Utils;


namespace Dialog_API
{
    class DialogManager
    {
        /// <summary>
        /// Set by ShowModalOrModeless and cleared by AfterDialogClose. While it is non-null,
        /// ShowDialog refuses new dialogs. Bubbles and the license editor never set it.
        /// </summary>
        private Window wndCurrentlyShowing = null;
        private DialogAPIData data;

        /// <summary>
        /// Replaced on every ShowDialog call that passes the guards, so IDs from an earlier dialog
        /// no longer resolve.
        /// </summary>
        private List<DialogAction> listKnownCustomActions = null;
        /// <summary>
        /// Consumed once by AfterDialogClose, which clears it before acting on it.
        /// </summary>
        private ActionIDObject lastAskedCustomAction = null;
        /// <summary>
        /// When set, AfterDialogClose starts the update instead of any queued custom action.
        /// </summary>
        private bool updateTormeraRequested = false;

        /// <summary>
        /// These two fields carry a delayed custom window and its modal flag from
        /// ShowTheCustomDialog to the ShowWindowAfterActivity callback.
        /// </summary>
        private Window windowForDelayedShow = null;
        private bool isModalDelayedShow = true;

        internal DialogManager(DialogAPIData data)
        {
            this.data = data;
        }

        #region showing dialogs

        /// <summary>
        /// Returns true when a bubble or window was launched or scheduled for delayed display. The
        /// license editor path returns false even though it opens a dialog.
        /// </summary>
        internal bool ShowDialog(CDialogDescription dialogInfo, int feature)
        {
            if (dialogInfo == null || dialogInfo.General == null)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logERROR, "DialogDescription or it's General area is null. Cannot show the dialog.");
                return false;
            }

            // The existing window is raised and flashed so the user sees why nothing new appeared.
            if (wndCurrentlyShowing != null)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logWARN, "Another dialog is being displayed, so we won't show this one.");
                HandleWindowFlashing(wndCurrentlyShowing);
                return false;
            }

            if (TormeraStatus.Instance.IsCriticalOperationInProgress)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logWARN, "CriticalOperation is in progress, so we won't show this dialog.");
                return false;
            }

            if (dialogInfo.Custom != null)
            {
                listKnownCustomActions = dialogInfo.Custom.Actions;
            }
            else
            {
                listKnownCustomActions = null;
            }

            // dialog_type is cast straight to the enum, so any unmatched value, including the
            // default -1, falls through to the warning below.
            switch ((eDialog_Type)dialogInfo.General.dialog_type)
            {
                case eDialog_Type.buynow:
                    return ShowTheBuyNow(dialogInfo, feature);

                case eDialog_Type.custom_dialog:
                    return ShowTheCustomDialog(dialogInfo);

                case eDialog_Type.enter_license:
                    return ShowTheUpdateLicenseDialog(dialogInfo);

                case eDialog_Type.bubble:
                    return ShowTheBubble(dialogInfo);
            }

            BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logWARN, "Dialog type was not initialized, no dialog will be shown.");

            return false;
        }

        private void HandleWindowFlashing(Window wnd)
        {
            // ApplicationIdle priority runs the raise and flash after pending UI work on the
            // dispatcher.
            UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => { GUIUtils.PopWindowToFront(wnd); GUIUtils.FlashWindow(wnd); }));
        }

        /// <summary>
        /// Opens the license editor through the license manager with the General texts and optional
        /// position. Its close callback is AfterDialogClose, so queued follow-ups still run.
        /// </summary>
        private bool ShowTheUpdateLicenseDialog(CDialogDescription dialogInfo)
        {
            DialogPos posData = null;
            if (dialogInfo.License != null)
            {
                posData = dialogInfo.License.pos;
            }

            LicenseEditDialogParams dlgParams = new LicenseEditDialogParams();

            dlgParams.licenseManager = data.licenseManager;
            dlgParams.showModal = dialogInfo.General.modal;
            dlgParams.captionOverride = dialogInfo.General.caption;
            dlgParams.contentOveride = dialogInfo.General.content;
            dlgParams.dialogAPIPosistioningData = posData;

            dlgParams.actionAfterDialogClosing = AfterDialogClose;

            data.licenseManager.openEditLicenseDlg(dlgParams);

            return false;
        }

        private bool ShowTheCustomDialog(CDialogDescription dialogInfo)
        {
            if (dialogInfo.Custom == null)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logWARN, "Custom dialog type, but the Custom area is missing - nothing will be shown.");
                return false;
            }

            // Only the Frameless style counts as frameless. An unset style of -1 does not.
            bool isFrameless = dialogInfo.Custom.style == (int)eDialogStyle_Type.Frameless;
            IGenericDialogAPIWnd dlg = data.dialogLauncher.LaunchGenericDialogAPIWnd(dialogInfo.Custom.size, dialogInfo.Custom.pos, isFrameless);

            //first, initialize our new window for use
            dlg.SetLicenseManager(data.licenseManager); //prepare for potential license loading
            dlg.SetConfig(data.rsConfig);

            Window wnd = dlg.GetTheWindow();

            //hide the dialog half-baked somewhere hidden if also custom positioning is needed, before rendering it properly
            if (dialogInfo.Custom.pos != null && dialogInfo.Custom.pos.type != (int)eDialogPos_Type.Arbitrary)
            {
                wnd.Top = -5000; //lets place dialog high above, so we cannot see it
            }


            GUIUtils.SetWindowOwner_MainWnd(wnd);

            // Setup errors are only logged, and the window is still shown with whatever was
            // applied.
            try
            {
                if (!string.IsNullOrEmpty(dialogInfo.General.caption))
                {
                    dlg.SetCaption(dialogInfo.General.caption);
                }

                if (!string.IsNullOrEmpty(dialogInfo.Custom.closebtnlbl))
                {
                    dlg.SetCloseButtonText(dialogInfo.Custom.closebtnlbl);
                }

                // Both parts start collapsed, so a style matching no case keeps them collapsed and
                // leaves WindowStyle unchanged. The footer is collapsed in every case.
                Visibility headerVisibility = Visibility.Collapsed, footerVisibility = Visibility.Collapsed;
                switch ((eDialogStyle_Type)dialogInfo.Custom.style)
                {
                    case eDialogStyle_Type.Frameless:
                        wnd.WindowStyle = WindowStyle.None;
                        // In the frameless style the header is visible only when a close button
                        // label was given.
                        headerVisibility = string.IsNullOrEmpty(dialogInfo.Custom.closebtnlbl) ? Visibility.Collapsed : Visibility.Visible;
                        footerVisibility = Visibility.Collapsed;
                        break;

                    case eDialogStyle_Type.HeaderOnly:
                        wnd.WindowStyle = WindowStyle.SingleBorderWindow;
                        headerVisibility = Visibility.Collapsed;
                        footerVisibility = Visibility.Collapsed;
                        break;

                    case eDialogStyle_Type.HeaderAndFooter:
                        wnd.WindowStyle = WindowStyle.SingleBorderWindow;
                        headerVisibility = Visibility.Visible;
                        footerVisibility = Visibility.Collapsed;
                        break;
                }
                dlg.SetChildVisibilities(headerVisibility, footerVisibility);
            }
            catch (Exception ex)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logERROR, "DialogInfo incorrectly filled, Window was not inited. " + ex.Message);
            }

            try
            {
                // A null or malformed content URI throws in the Uri constructor. The exception is
                // logged and the window is shown without a page.
                dlg.SetWebBrowserURL(new Uri(dialogInfo.General.content));
            }
            catch (Exception ex)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logERROR, "DialogInfo crashed reading contenturl. " + ex.Message);
            }

            DialogTimingStay stayData = null;
            if (dialogInfo.Custom.timing != null)
            {
                stayData = dialogInfo.Custom.timing.stay;
            }

            dlg.SetDialogTiming(stayData);

            // The delay applies only when the handler exists, reports isInited and show_after is
            // exactly 1. Otherwise the window is shown at once. Both paths return true.
            if (data.delayHandler != null && data.delayHandler.isInited && dialogInfo.Custom.timing != null && dialogInfo.Custom.timing.show_after == 1)
            {
                //this dialog will display an extra delay
                windowForDelayedShow = wnd;
                isModalDelayedShow = dialogInfo.General.modal;

                // NotifyAfterActivity is called with its default autoStop of true, so the window
                // is shown once, on the first tick after user activity.
                data.delayHandler.NotifyAfterActivity(ShowWindowAfterActivity);
            }
            else
            {
                ShowModalOrModeless(wnd, dialogInfo.General.modal);
            }

            return true;
        }

        private void ShowWindowAfterActivity()
        {
            ShowModalOrModeless(windowForDelayedShow, isModalDelayedShow);
        }

        /// <summary>
        /// Hands caption and content to the launcher as a bubble. A bubble is not tracked in
        /// wndCurrentlyShowing, so it does not block later dialogs.
        /// </summary>
        private bool ShowTheBubble(CDialogDescription dialogInfo)
        {
            if (dialogInfo.Bubble == null)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logWARN, "Bubble 'dialog' type, but the Bubble area is missing - nothing will be shown.");
                return false;
            }

            int duration = 0;
            // duration stays 0 when timing or stay is missing or the stay type is Auto.
            if (dialogInfo.Bubble.timing != null && dialogInfo.Bubble.timing.stay != null && dialogInfo.Bubble.timing.stay.type != (int)eDialogBubbleStay_Type.Auto)
            {
                duration = dialogInfo.Bubble.timing.stay.duration;
            }

            string nextAction = null, nextActionSource = null;
            if (dialogInfo.Bubble.Action != null && dialogInfo.Bubble.Action.Next_ActionID != null)
            {
                nextAction = dialogInfo.Bubble.Action.Next_ActionID.uid;
                nextActionSource = dialogInfo.Bubble.Action.Next_ActionID.source;
            }

            data.dialogLauncher.LaunchBubble(dialogInfo.General.caption, dialogInfo.General.content, duration, nextAction, nextActionSource);

            return true;
        }

        /// <summary>
        /// Clears the tracked window right away so a new dialog can be accepted. The follow-up work
        /// is queued on the UI dispatcher.
        /// </summary>
        private void AfterDialogClose()
        {
            wndCurrentlyShowing = null;

            UIDispatcher.BeginInvoke(new Action(() =>
            {
                if (updateTormeraRequested)
                {
                    //we are moving to update section after the dialog has been closed
                    if (EasyUpdateHelper.Instance.RunUpdate())
                    {
                        //shut down Tormera, the update will take control
                        data.dialogLauncher.CloseTormera();
                    }
                    else
                    {
                        BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logERROR, "Failed to start easy update");
                    }
                    // An update request returns here, so a queued custom action is not run in that
                    // case.
                    return;
                }

                if (lastAskedCustomAction != null)
                {
                    // Clearing the field before GetAction means a new action queued during that
                    // call is kept rather than wiped.
                    ActionIDObject tmp = lastAskedCustomAction;
                    lastAskedCustomAction = null;

                    DialogAPI.Instance.GetAction(tmp);
                }
            }));
        }

        /// <summary>
        /// The Closing handler for modeless windows. It runs AfterDialogClose when the user closes
        /// the window.
        /// </summary>
        private void modelessDlgClosing(object sender, CancelEventArgs e)
        {
            AfterDialogClose();
        }

        /// <summary>
        /// Downloads buy-now XML using General.content and parses it. A failed download or parse
        /// only sets an ErrorCode, and the dialog is still shown. A parsed redirect URI selects
        /// WebContentDlg, and otherwise BuyNowDlg is used.
        /// </summary>
        private bool ShowTheBuyNow(CDialogDescription dialogInfo, int feature)
        {
            BuyNowContent bnContent = new BuyNowContent();

            string buyNowXML = ServerCommunicationHelper.GetBuyNowXML(dialogInfo.General.content);
            if (string.IsNullOrEmpty(buyNowXML))
            {   
                bnContent.ErrorCode = " (ERROR: download failure)";
            }
            else
            {
                try
                {
                    bnContent.ParseXML(buyNowXML);
                }
                catch (Exception e)
                {
                    BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logERROR, "error while parsing BuyNow XML: " + e.Message);

                    bnContent.ErrorCode = " (ERROR: invalid format)";
                }
            }

            bnContent.AdjustBuyNowReasonText((eTormeraFeatures)feature, data.licenseManager);

            try
            {

                if (bnContent.WebPageRedirectUri == null)
                {
                    BuyNowDlg dlg = new BuyNowDlg(bnContent, data.licenseManager);
                    GUIUtils.SetWindowOwner_MainWnd(dlg);

                    if (!string.IsNullOrEmpty(dialogInfo.General.caption))
                    {
                        dlg.Title = dialogInfo.General.caption;
                    }
                    else
                    {
                        // The feature-specific close button text is used only when no caption was
                        // given and feature is not -1.
                        if (feature != -1)
                        {
                            string txt = bnContent.GetBuyNowCloseButtonText((eTormeraFeatures)feature);
                            if (!string.IsNullOrEmpty(txt))
                            {
                                dlg.btnClose.Content = txt;
                            }
                        }
                    }

                    if (dialogInfo.Buynow != null)
                    {
                        if (dialogInfo.Buynow.pos != null && dialogInfo.Buynow.pos.type != (int)eDialogPos_Type.Arbitrary)
                        {
                            dlg.Top = -5000; //lets place dialog high above, so we cannot see it
                        }
                        dlg.customDialogPos = dialogInfo.Buynow.pos;
                    }


                    ShowModalOrModeless(dlg, dialogInfo.General.modal);
                }
                else
                {
                    WebContentDlg dlg = new WebContentDlg(bnContent, data.licenseManager);
                    GUIUtils.SetWindowOwner_MainWnd(dlg);

                    if (!string.IsNullOrEmpty(dialogInfo.General.caption))
                    {
                        dlg.Title = dialogInfo.General.caption;
                    }

                    if (dialogInfo.Buynow != null)
                    {
                        if (dialogInfo.Buynow.pos != null && dialogInfo.Buynow.pos.type != (int)eDialogPos_Type.Arbitrary)
                        {
                            dlg.Top = -5000; //lets place dialog high above, so we cannot see it
                        }
                        dlg.SetPositionData(dialogInfo.Buynow.pos);
                    }

                    ShowModalOrModeless(dlg, dialogInfo.General.modal);
                }

                return true;
            }
            catch (Exception e)
            {
                // This clears the tracked window set by ShowModalOrModeless before the exception
                // and runs any queued follow-up.
                AfterDialogClose();

                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logERROR, "Failed to show a buyNow dialog. Exception info: " + e.Message);
            }

            return false;
        }
        /// <summary>
        /// Shows a BuyNowDlg without downloading content and with the special offer cleared. It
        /// skips every guard in ShowDialog. dialogInfo may be null, and General may be missing, in
        /// which case the dialog is modal.
        /// </summary>
        internal bool ShowFixedDialog(CDialogDescription dialogInfo, int feature)
        {
            BuyNowContent bnContent = new BuyNowContent();

            bnContent.AdjustBuyNowReasonText((eTormeraFeatures)feature, data.licenseManager);
            bnContent.ClearSpecialOffer();

            try
            {
                BuyNowDlg dlg = new BuyNowDlg(bnContent, data.licenseManager);
                GUIUtils.SetWindowOwner_MainWnd(dlg);

                if (feature != -1)
                {
                    string txt = bnContent.GetBuyNowCloseButtonText((eTormeraFeatures)feature);
                    if (!string.IsNullOrEmpty(txt))
                    {
                        dlg.btnClose.Content = txt;
                    }
                }

                if (dialogInfo != null && dialogInfo.Buynow != null)
                {
                    if (dialogInfo.Buynow.pos != null && dialogInfo.Buynow.pos.type != (int)eDialogPos_Type.Arbitrary)
                    {
                        dlg.Top = -5000; //lets place dialog high above, so we cannot see it
                    }
                    dlg.customDialogPos = dialogInfo.Buynow.pos;
                }

                bool modalFlag = true;
                if (dialogInfo != null && dialogInfo.General != null)
                {
                    modalFlag = dialogInfo.General.modal;
                }

                ShowModalOrModeless(dlg, modalFlag);

                return true;
            }
            catch (Exception e)
            {
                BelsaTra.Utils.Logger.Instance().DialogAPILog(LogLevels.logERROR, "Exception in ShowFixedDialog: " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Starts from the window's current rectangle. It applies the size type first, then the
        /// position type, and commits the rectangle later on the UI dispatcher. CoverTormera and
        /// FullScreen return early, so pos is ignored for them. CenterTormera and CenterDesktop
        /// also return after queuing their own centering.
        /// </summary>
        public void SizeAndPositionWindow(Window dlg, DialogSize size, DialogPos pos, bool isFrameless)
        {
            // futureRect keeps the window's current size and position unless a case below
            // overwrites them.
            Rect futureRect = ChromeCorrectionHelper.GetWndRect(dlg);

            if (size != null)
            {
                switch ((eDialogSize_Type) size.type)
                {
                    case eDialogSize_Type.FixedSize:
                        dlg.ResizeMode = ResizeMode.NoResize;

                        futureRect.Width = (double)size.dimension_x;
                        futureRect.Height = (double)size.dimension_y;

                        break;

                    case eDialogSize_Type.Resizeable:
                        if (isFrameless)
                        {
                            dlg.ResizeMode = ResizeMode.CanResizeWithGrip;
                        }
                        else
                        {
                            dlg.ResizeMode = ResizeMode.CanResize;
                        }

                        futureRect.Width = (double)size.dimension_x;
                        futureRect.Height = (double)size.dimension_y;

                        break;

                    case eDialogSize_Type.CoverTormera:
                        dlg.ResizeMode = ResizeMode.NoResize;

                        // The main window is looked up when the queued call runs. If there is
                        // none, the startup size from MainWndStatus is used and a null owner
                        // window is passed.
                        UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            Window mWnd = null;
                            if (Application.Current != null)
                            {
                                mWnd = Application.Current.MainWindow;
                            }
                            Size wndSize;
                            if (mWnd != null)
                            {
                                wndSize = ChromeCorrectionHelper.GetWndRect(mWnd).Size;
                            }
                            else
                            {
                                wndSize = MainWndStatus.Instance.MainWndStartupSize;
                            }

                            ChromeCorrectionHelper.CenterWindowOnWindow(dlg, mWnd, wndSize);
                        }));
                        return;

                    case eDialogSize_Type.FullScreen:
                        dlg.ResizeMode = ResizeMode.NoResize;

                        UIDispatcher.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            Rect myWorkArea = GUIUtils.GetMyWorkArea(dlg);
                            ChromeCorrectionHelper.SetWindowPosition(dlg, myWorkArea);
                        }));

                        return;
                }
            }

            if (pos != null)
            {
                // Borders count only for windows that have a frame. WindowStyle.None gives 0.
                double borderWidth = 0.0;
                if (dlg.WindowStyle != WindowStyle.None)
                {
                    borderWidth = SystemParameters.BorderWidth;
                }

                // With no main window this stays at 0,0, so RelativeTormera offsets are measured
                // from the screen origin.
                Rect mainWindowRect = new Rect(0, 0, 0, 0);
                if (Application.Current != null && Application.Current.MainWindow != null)
                {
                    mainWindowRect = ChromeCorrectionHelper.GetWndRect(Application.Current.MainWindow);
                }
                Rect myWorkArea = GUIUtils.GetMyWorkArea(dlg);

                switch ((eDialogPos_Type) pos.type)
                {
                    // X and Y keep their current values, and the commit below applies any new
                    // size.
                    case eDialogPos_Type.Arbitrary:
                        dlg.WindowStartupLocation = WindowStartupLocation.Manual;
                        break;

                    case eDialogPos_Type.CenterTormera:
                        UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            Window mWnd = null;
                            if (Application.Current != null)
                            {
                                mWnd = Application.Current.MainWindow;
                            }

                            // futureRect.Size is captured when this case is queued, so the size
                            // chosen above is used for centering.
                            ChromeCorrectionHelper.CenterWindowOnWindow(dlg, mWnd, futureRect.Size);
                        }));
                        return;

                    case eDialogPos_Type.RelativeTormera:
                        dlg.WindowStartupLocation = WindowStartupLocation.Manual;
                        // Example: main window left 100, dist_x 50 and border 4 give X = 154. Y
                        // works the same way from the top.
                        futureRect.X = mainWindowRect.Left + pos.dist_x + borderWidth;
                        futureRect.Y = mainWindowRect.Top + pos.dist_y + borderWidth;
                        break;

                    case eDialogPos_Type.RelativeDesktopTopLeft:
                        dlg.WindowStartupLocation = WindowStartupLocation.Manual;
                        futureRect.X = myWorkArea.Left + pos.dist_x + borderWidth;
                        futureRect.Y = myWorkArea.Top + pos.dist_y + borderWidth;
                        break;

                    case eDialogPos_Type.RelativeDesktopBottomRight:
                        dlg.WindowStartupLocation = WindowStartupLocation.Manual;
                        // dist_x and dist_y are measured inward from the bottom-right corner.
                        // Example: work area right 1920, dist_x 10, width 400 and border 4 give X
                        // = 1920 - 1 - 10 - 400 - 4 = 1505. Bottom 1040, dist_y 20, height 300 and
                        // border 4 give Y = 715.
                        futureRect.X = myWorkArea.Right - 1 - pos.dist_x - futureRect.Width - borderWidth;
                        futureRect.Y = myWorkArea.Bottom - 1 - pos.dist_y - futureRect.Height - borderWidth;
                        break;

                    case eDialogPos_Type.CenterDesktop:
                        UIDispatcher.BeginInvoke(new Action(() =>
                        {
                            // A null owner makes the centering use the desktop rather than a
                            // window.
                            ChromeCorrectionHelper.CenterWindowOnWindow(dlg, null, futureRect.Size);
                        }));
                        return;
                }
            }

            UIDispatcher.BeginInvoke(new Action(() =>
            {
                ChromeCorrectionHelper.SetWindowPosition(dlg, futureRect);
            }));
        }

        /// <summary>
        /// Records the window before showing it so ShowDialog refuses new dialogs meanwhile. A
        /// modal ShowDialog blocks until the window closes, then runs AfterDialogClose directly. A
        /// modeless window gets the same cleanup through its Closing event.
        /// </summary>
        private void ShowModalOrModeless(Window dlg, bool modal)
        {
            wndCurrentlyShowing = dlg;
            dlg.ShowInTaskbar = true;
            if (modal)
            {
                dlg.ShowDialog();
                AfterDialogClose();
                return;
            }

            dlg.Closing += new CancelEventHandler(modelessDlgClosing);

            dlg.Show();
        }

        /// <summary>
        /// Returns the first action whose uid equals ID, or null when none matches or no list is
        /// known.
        /// </summary>
        private ActionIDObject GetActionObjectByID(string ID)
        {
            if (listKnownCustomActions == null)
            {
                return null;
            }
            foreach (DialogAction da in listKnownCustomActions)
            {
                if (da != null && da.Next_ActionID != null && da.Next_ActionID.uid.Equals(ID))
                {
                    return da.Next_ActionID;
                }
            }
            return null;
        }

        internal void SetAfterCloseActionID(string actionID)
        {
            // An unknown ID stores null, which drops any earlier queued action.
            lastAskedCustomAction = GetActionObjectByID(actionID);
        }

        internal void SetAfterCloseAction_UpdateTormera()
        {
            updateTormeraRequested = true;
        }
        #endregion

        #region pre-buynow dialogs

        /// <summary>
        /// Looks up the texts for the feature and shows the launcher's pre-buy dialog.
        /// shouldCallBuyNow is whatever that dialog returns.
        /// </summary>
        internal void ShowPreBuyDialog(preBuyNowFeatures preBuyFeature, out bool shouldCallBuyNow)
        {
            FeatureTexts dlgTexts = new FeatureTexts();
            dlgTexts.GetPreBuyNowTexts(preBuyFeature, out string title, out string message,
                out string btnBuy, out string btnInfo, out string btnCancel, out string checkboxContent, out string trialWarning);

            shouldCallBuyNow = data.dialogLauncher.LaunchPreBuyNowDialog(title, message, btnBuy, btnInfo, btnCancel, checkboxContent, trialWarning);
        }

        #endregion

        /// <summary>
        /// Opens an 800 by 600 resizable web window with a visible header and the application name
        /// as caption. The window is always modal. URL errors are swallowed, so a bad address still
        /// shows an empty window.
        /// </summary>
        internal void ShowStashimiIAMDialog(string url)
        {
            IGenericDialogAPIWnd dlg = data.dialogLauncher.LaunchGenericDialogAPIWnd(null, null, false);

            dlg.SetChildVisibilities(Visibility.Visible, Visibility.Collapsed);
            dlg.SetCaption(MainWndStatus.Instance.AppNameForGui);

            Window wnd = dlg.GetTheWindow();

            GUIUtils.SetWindowOwner_MainWnd(wnd);
            wnd.ResizeMode = ResizeMode.CanResize;
            wnd.Width = 800;
            wnd.Height = 600;

            try
            {
                dlg.SetWebBrowserURL(new Uri(url));
            }
            catch (Exception)
            {
            }

            ShowModalOrModeless(wnd, true);
        }
    }
}
