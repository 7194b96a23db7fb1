/*
 * Manages the account the rest of the program acts as. The constructor builds the anonymous
 * account from commonConfig, registers it as the session default, and restores a saved named
 * account if one exists; otherwise it uses the anonymous one. Every account switch goes through
 * setCurrentAccount, which persists credentials, and usually through
 * updateDataModelWithCurrentAccount, which updates the GUI model. A failed named login always
 * falls back to the anonymous account. The Facebook flow obtains a token, sends it to
 * FacebookAPI.updateAccount, and branches on the response type. Depending on the answer it may ask
 * for a password, log in, or call itself again to force a remap.
 */
using System.Windows;
using BelsaTra.Utils;
using FacebookAPI = IxroVex.TormeraServerAPI.FacebookAPI;

namespace IxroVex {
    
    
    /// <summary>
    /// Holds the current account, which is either the anonymous account or a named one. It persists
    /// that account's credentials to commonConfig and mirrors the login state into
    /// TormeraLoginDataModel for the GUI.
    /// </summary>
    public class TormeraLogin : ManagedInterfaces.ITormeraLogin, ManagedInterfaces.ITormeraLoginAccountProvider {
        
        /// <summary>
        /// Source and store of the saved login; credentials are written back to it on every account
        /// switch.
        /// </summary>
        protected ManagedInterfaces.ICommonConfig commonConfig;
        
        /// <summary>
        /// The shared TormeraLoginDataModel singleton that the GUI binds to.
        /// </summary>
        protected TormeraLoginDataModel dataModel;
        
        /// <summary>
        /// Never null after construction; it is either anonymousAccount or a named
        /// TormeraLoginAccount.
        /// </summary>
        protected ManagedInterfaces.ITormeraLoginAccount currentAccount;
        
        /// <summary>
        /// Built once in the constructor and reused on every fallback or sign-out.
        /// </summary>
        protected ManagedInterfaces.ITormeraLoginAccount anonymousAccount;
        
        /// <summary>
        /// Localized messages. Each lookup first checks Contains, so a missing key shows no dialog.
        /// </summary>
        private System.Windows.ResourceDictionary loginStringResources;
        
        /// <summary>
        /// Title for the Facebook dialogs opened by openSignUpFacebookDialog; only subclasses can
        /// set it.
        /// </summary>
        protected string Title_TormeraAccount {
            private get;
            set;
        }
        
        protected string captchaChallenge = string.Empty;
        
        /// <summary>
        /// Order matters here: the anonymous account must exist before it is registered as the
        /// session default and before it can be chosen as the current account.
        /// </summary>
        public TormeraLogin(ManagedInterfaces.ICommonConfig icc) {
            this.commonConfig = icc;
            this.dataModel = TormeraLoginDataModel.Instance;
            this.loginStringResources = System.Windows.Application.LoadComponent(new System.Uri("IxroVex;component/TormeraSessions/LoginStringResources.xaml", System.UriKind.Relative)) as System.Windows.ResourceDictionary;
            this.initializeAnonymousAccount();
            IxroVex.TormeraSessions.TormeraSession.Instance.setDefaultAuthenticationData(this.anonymousAccount.Username, this.anonymousAccount.Password);
            // An empty saved username means the last session was anonymous or signed out, because
            // setCurrentAccount stores "" for the anonymous account.
            string username = this.commonConfig.getLoginUsername();
            if (string.IsNullOrEmpty(username)) {
                this.setCurrentAccount(this.anonymousAccount);
            }
            else {
                string password = this.commonConfig.getLoginPassword();
                this.setCurrentAccount(new IxroVex.TormeraSessions.TormeraLoginAccount(username, password, false, this.commonConfig));
            }
            this.updateDataModelWithCurrentAccount();
        }
        
        public virtual ManagedInterfaces.ITormeraLoginAccount getCurrentAccount() {
            return this.currentAccount;
        }
        
        /// <summary>
        /// Logging in is offered only while anonymous; a named user must sign out first.
        /// </summary>
        public virtual void openLogInDialog() {
            if (dataModel.IsAnonymousLogin) {
                CytaRoCallbacks.Action_OpenLoginDialog(this);
            }
        }
        
        public virtual void openSignUpFacebookDialog() {
            if (dataModel.IsAnonymousLogin) {
                tryLoginWithFacebook(Title_TormeraAccount, null);
            }
        }
        
        /// <summary>
        /// Creates the session for the account restored at startup. While it runs, InternetStatus
        /// is told a login is in progress. If a named account fails here, the program drops to the
        /// anonymous account without keeping data; if the anonymous account fails, nothing changes.
        /// </summary>
        public virtual void firstLogin() {
            InternetStatus.Instance.DontSetNoInternetFlag_LoginInProgress = true;
            bool success = IxroVex.TormeraSessions.TormeraSession.Instance.createSessionForNewAccount(this.currentAccount, true, false);
            InternetStatus.Instance.DontSetNoInternetFlag_LoginInProgress = false;
            if (success) {
                this.updateDataModelWithCurrentAccount();
                // The account restored at the start is the one the kept sync data belong to.
                TormeraSync.TormeraSync.Instance().onAccountChanged(this.currentAccount, true);
            }
            else {
                if (!this.currentAccount.IsAnonymous) {
                    this.loginAnonymously(false);
                }
            }
        }
        
        /// <summary>
        /// Maps a failure type to a resource key. Any other type yields "", so no dialog is shown.
        /// </summary>
        private string getErrorMessageKey(ManagedInterfaces.LoginErrorMessageType errorMessageType) {
            switch (errorMessageType) {
                case ManagedInterfaces.LoginErrorMessageType.unknownAccount:
                    return "Login_Message_InvalidAccount";
                case ManagedInterfaces.LoginErrorMessageType.invalidPassword:
                    return "Login_Message_InvalidPassword";
                case ManagedInterfaces.LoginErrorMessageType.sessionCreationError:
                    return "Login_Message_SessionCreationError";
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Does nothing and returns false unless the current login is anonymous. The candidate
        /// account becomes current, and its credentials are persisted, before the session is
        /// created. On failure, loginAnonymously clears those credentials again.
        /// </summary>
        public virtual bool logIn(string username, string password, ManagedInterfaces.LoginErrorMessageType errorMessageType) {
            if (this.dataModel.IsAnonymousLogin) {
                IxroVex.TormeraSessions.TormeraLoginAccount wannabeAccount = new IxroVex.TormeraSessions.TormeraLoginAccount(username, password, false, commonConfig);
                this.setCurrentAccount(wannabeAccount);
                InternetStatus.Instance.DontSetNoInternetFlag_LoginInProgress = true;
                bool success = IxroVex.TormeraSessions.TormeraSession.Instance.createSessionForNewAccount(wannabeAccount, true, true);
                InternetStatus.Instance.DontSetNoInternetFlag_LoginInProgress = false;
                if (success) {
                    this.updateDataModelWithCurrentAccount();
                    // keepSyncData is true, so existing sync data is passed on to the newly
                    // logged-in account.
                    this.notifyAllOnLoginChanged(true);
                    return success;
                }
                else {
                    string errorMessageKey = getErrorMessageKey(errorMessageType);
                    if ((!string.IsNullOrEmpty(errorMessageKey) 
                                && this.loginStringResources.Contains(errorMessageKey))) {
                        TaskDialogInterop.TaskDialog.Show(new TaskDialogInterop.TaskDialog.CombinedMainInstructionAndContent(this.loginStringResources[errorMessageKey] as string));
                    }
                    this.loginAnonymously(false);
                }
                return success;
            }
            return false;
        }
        
        /// <summary>
        /// Also clears any Facebook link in the model. The return value of session creation is
        /// ignored here.
        /// </summary>
        private void loginAnonymously(bool keepData) {
            this.setCurrentAccount(this.anonymousAccount);
            this.updateDataModelWithCurrentAccount();
            dataModel.setFbLogin(string.Empty, false);
            IxroVex.TormeraSessions.TormeraSession.Instance.createSessionForNewAccount(this.anonymousAccount, false, keepData);
        }

        public virtual bool tryLoginWithFacebook(string title, System.Windows.Window parentWindow) {
            return doLoginWithFacebook(title, parentWindow, false, null);
        }

        /// <summary>
        /// previousAttemptFBAccessToken is non-empty only on the forced-remap retry, so the user is
        /// not asked for a new token. The method returns true when the account ends up logged in or
        /// linked to Facebook.
        /// </summary>
        private bool doLoginWithFacebook(string title, System.Windows.Window parentWindow, bool forceRemapExistingAccount, string previousAttemptFBAccessToken) {
            // Already linked, so it returns success without contacting the server.
            if (dataModel.IsFbLogined) {
                return true;
            }

            string fbToken = null;
            if (!string.IsNullOrEmpty(previousAttemptFBAccessToken)) {
                // retry after remap with a newer fb token from existing window
                fbToken = previousAttemptFBAccessToken;
            }
            else {
                fbToken = CytaRoCallbacks.Action_GetFacebookAccessToken(title, false);
            }
            // No token means the Facebook dialog produced nothing, and the attempt ends.
            if (string.IsNullOrEmpty(fbToken)) {
                return false;
            }

            FacebookAPI.UpdateAccountResponse response = FacebookAPI.updateAccount(fbToken, forceRemapExistingAccount);

            switch(response.type) {
            case FacebookAPI.UpdateAccountResponseType.Success:
                // While anonymous, the server's reply carries Tormera credentials, and logIn
                // switches to that account.
                if (dataModel.IsAnonymousLogin) {
                    // signup or login plus generated account with the same password automatically
                    return logIn(response.tormeraUsername, response.password, ManagedInterfaces.LoginErrorMessageType.sessionCreationError);
                }
                else {
                    // connect fb with existing account
                    dataModel.setFbLogin(response.fbUsername, false);
                        
                    return true;
                }
            case FacebookAPI.UpdateAccountResponseType.TokenExpired:
            // After the user acknowledges the message, tryLoginWithFacebook asks for a fresh
            // token. This repeats for as long as the server keeps rejecting tokens and the user
            // keeps supplying them.
            case FacebookAPI.UpdateAccountResponseType.InvalidToken:
                // facebook token expired or tamped, so ask user to put a new password
                showErrorMessage(parentWindow, title, "Login_Message_FB_InvalidOrExpiredToken", MessageBoxButton.OK);
                return tryLoginWithFacebook(title, parentWindow);
            // The Facebook identity already belongs to some account. An anonymous user is asked
            // for that account's password, while a named user may choose to force the link onto
            // the current account.
            case FacebookAPI.UpdateAccountResponseType.FbUidAssignedToExistingAccount:
                if (dataModel.IsAnonymousLogin) {
                    // "This account is already connected to another Tormera account. Please try to log on with you existing account and connect your account with Facebook."
                    // then continue to 14
                    // 14. it's my facebook account, login with it, then connect again
                    return askForPasswordThenLogin(response.tormeraUsername, title, parentWindow);
                }
                else {
                    if (forceRemapExistingAccount) {
                        // must not reach here
                        // indicates server error!
                        Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.error, "Server error! facebook remap account must NOT return error 6!");
                    }
                    else {
                        // "This account is already connected to another Tormera account. Do you want to connect your account with facebook instead?."
                        if (MessageBoxResult.Yes == showErrorMessage(parentWindow, title, "Login_Message_FB_AlreadyConnectedToAnotherAccount", MessageBoxButton.YesNo)) {
                            // yes = force remap
                            return doLoginWithFacebook(title, parentWindow, true, fbToken);
                        }
                    }
                        
                    return false;
                }
            // The Facebook email is in use. After the user confirms and logs in with a password,
            // the call repeats with forceRemap set and the same token, this time as a named user,
            // to link Facebook.
            case FacebookAPI.UpdateAccountResponseType.FbEmailUsedInExistingAccount:
                if (dataModel.IsAnonymousLogin) {
                    // "The email address of your Facebook account is already in use by another Tormera account. Do you want to log in with this account? Click 'Yes' to enter the password of your existing account."
                    // 13. Yes
                    if (MessageBoxResult.Yes == showErrorMessage(parentWindow, title, "Login_Message_FB_EmailAdressUsedInAnotherAccount", MessageBoxButton.YesNo)) {
                        // 14. it's my facebook account, login with it, then connect again
                        if (askForPasswordThenLogin(response.tormeraUsername, title, parentWindow)) {
                            return doLoginWithFacebook(title, parentWindow, true, fbToken);
                        }
                    }
                    // 13. No
                    // => return false
                }
                else {
                    // must not reach here
                    // indicates server error!
                    Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.error, "Server error! facebook remap account must NOT return error 15 if we were already logined!");
                }
                return false;
            // Any unknown response type is treated like UnexpectedError: one message and false.
            case FacebookAPI.UpdateAccountResponseType.UnexpectedError:
            default:
                showErrorMessage(parentWindow, title, "Login_Message_FB_UnknownError", MessageBoxButton.OK);
                return false;
            }
        }


        /// <summary>
        /// Falls back to the main window as owner. If the key is missing it returns Cancel without
        /// showing anything, so Yes/No callers take the No path.
        /// </summary>
        private MessageBoxResult showErrorMessage(System.Windows.Window parentWindow, string title, string messageResourceKey, MessageBoxButton button) {
            if (null == parentWindow) {
                parentWindow = System.Windows.Application.Current.MainWindow;
            }
            if (loginStringResources.Contains(messageResourceKey)) {
                return MessageBox.Show(parentWindow, loginStringResources[messageResourceKey] as string, title, button, MessageBoxImage.Exclamation);
            }
            return MessageBoxResult.Cancel;
        }

        /// <summary>
        /// A null password means the prompt was dismissed. Passing invalidPassword makes a failed
        /// login show the invalid-password message.
        /// </summary>
        private bool askForPasswordThenLogin(string username, string title, System.Windows.Window parentWindow) {
            if (null == parentWindow) {
                parentWindow = System.Windows.Application.Current.MainWindow;
            }

            string password = CytaRoCallbacks.Action_AskPassword(username, parentWindow);
            if (null == password) {
                //user cancelled
                return false;
            }

            return logIn(username, password, ManagedInterfaces.LoginErrorMessageType.invalidPassword);
        }
        
        /// <summary>
        /// Returns true when no Facebook link remains, including when there was none to begin with.
        /// A failed server call leaves the link in place and returns false.
        /// </summary>
        public virtual bool disconnectFb() {
            if (this.dataModel.IsFbLogined && FacebookAPI.disconnectAccount()) {

                this.dataModel.setFbLogin(string.Empty, false);
            }
            return !this.dataModel.IsFbLogined;
        }
        
        /// <summary>
        /// With no window handle there is no dialog, and data is kept only on a StashPC. With a
        /// handle, askUserHowToLogout decides keepData, and a false return cancels the sign-out
        /// entirely.
        /// </summary>
        public virtual void signOut(System.IntPtr parentHwnd) {
            bool keepData = false;
            if (parentHwnd == System.IntPtr.Zero) {
                if (TormeraInfo.Instance.IsStashPC) {
                    keepData = true;
                }
            }
            else {
                if (!this.askUserHowToLogout(parentHwnd, ref keepData)) {
                    return;
                }
            }
            if (TormeraInfo.Instance.IsStashPC) {
                CytaRoCallbacks.Action_StashimiLogoffFromWebsite();
            }
            // The anonymous session is created before listeners are told of the change, so they
            // see the new current account.
            this.loginAnonymously(keepData);
            this.notifyAllOnLoginChanged(keepData);
        }
        
        /// <summary>
        /// The base implementation returns false, so a sign-out with a window handle proceeds only
        /// in a subclass that overrides this.
        /// </summary>
        protected virtual bool askUserHowToLogout(System.IntPtr parentHwnd, ref bool keepData) {
            return false;
        }
        
        /// <summary>
        /// Rejects empty names, a trailing dot, and any colon, backslash or slash. For example
        /// "anna." and "a/b" fail, while "anna.b" passes.
        /// </summary>
        public virtual bool isValidUsername(string username) {
            if (string.IsNullOrEmpty(username)) {
                return false;
            }
            if (username.EndsWith(".")) {
                return false;
            }
            if (username.Contains(":")) {
                return false;
            }
            if (username.Contains("\\")) {
                return false;
            }
            if (username.Contains("/")) {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// The anonymous account appears as an empty username, so the GUI never shows the UUID.
        /// </summary>
        private void updateDataModelWithCurrentAccount() {
            // remember information regarding the login in the login data model for the GUI to read it
            this.dataModel.IsAnonymousLogin = this.currentAccount.IsAnonymous;
            this.dataModel.LoginedUsername = (this.currentAccount.IsAnonymous ? string.Empty : this.currentAccount.Username);
        }
        
        /// <summary>
        /// The anonymous account persists empty credentials, which the constructor later reads as
        /// "start anonymous".
        /// </summary>
        private void setCurrentAccount(ManagedInterfaces.ITormeraLoginAccount account) {
            this.currentAccount = account;
            if (account.IsAnonymous) {
                this.commonConfig.setLoginUsername(string.Empty);
                this.commonConfig.setLoginPassword(string.Empty);
            }
            else {
                this.commonConfig.setLoginUsername(account.Username);
                this.commonConfig.setLoginPassword(account.Password);
            }
        }

        /// <summary>
        /// Arguments are the new current account and whether existing sync data should be kept.
        /// </summary>
        public event System.Action<ManagedInterfaces.ITormeraLoginAccount, bool> TormeraAccountChanged;
        
        /// <summary>
        /// Order: UserDataEvents first, then event subscribers, then TormeraSync.
        /// </summary>
        private void notifyAllOnLoginChanged(bool keepSyncData) {
            UserDataEvents.AccountLogin(this.currentAccount.Username);
            Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.info, "TormeraLogin: notify TormeraSync on account change BEGIN");
            if (null != TormeraAccountChanged) {
                TormeraAccountChanged(this.currentAccount, keepSyncData);
            }
            TormeraSync.TormeraSync.Instance().onAccountChanged(this.currentAccount, keepSyncData);
            Logger.Instance().WriteLog(BelsaTra.Utils.LogLevels.info, "TormeraLogin: notify TormeraSync on account change END");
        }
        
        /// <summary>
        /// The anonymous username is a UUID kept in commonConfig, and its password is the hash of
        /// that UUID, so the same anonymous identity is rebuilt on every start.
        /// </summary>
        private void initializeAnonymousAccount() {
            string anonymousUUID = this.commonConfig.getAnonymousLoginUsername();
            string anonymousHash = IxroVex.TormeraSessions.TormeraLoginAccount.getHashForUUID(anonymousUUID);
            this.anonymousAccount = new IxroVex.TormeraSessions.TormeraLoginAccount(anonymousUUID, anonymousHash, true, this.commonConfig);
        }
    }
}
