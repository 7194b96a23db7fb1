using System;
using System.Linq;
using System.Windows;
using ManagedInterfaces;
using BelsaTra.Utils;
using AutoTagging;

namespace IxroVex
{
    /// <summary>
    /// callbacks that can be triggered from a business layer
    /// </summary>
    public class CytaRoCallbacks
    {

        /// <summary>
        ///  Trigger a DLG_FeatureActivation dialog (Left pane)
        /// </summary>
        public static System.Action<string> Action_ShowFeatureActivationDlg;

        /// <summary>
        /// Trigger a login screen dialog (top right)
        /// </summary>
        public static System.Action<ITormeraLogin> Action_OpenLoginDialog;

        /// <summary>
        /// ShowLoginDialogWithAboKey
        /// </summary>
        public static Action<ITormeraLogin, string, string> Action_ShowLoginDialogWithAboKey;

        /// <summary>
        /// Log off from stashimi page - call page JS function
        /// This is addded as a separate function instead of making another parameter in Action_CreateNewUserAndLogIn
        /// because main page is HTML and could not be changed too much
        /// </summary>
        public static Action Action_StashimiLogoffFromWebsite;

        /// <summary>
        /// Use for GDA login to create new user page.
        /// ITormeraLogin exposes Action_UserCreateFinished - bool (bAccepted) and all the data needed to be submited
        /// </summary>
        public static CreateNewUserAndLogInDelegate Action_CreateNewUserAndLogIn;
        /// <summary>
        /// The delegate returns true only if the user accepted the dialog; the owner window is the
        /// parent the dialog is shown over.
        /// </summary>
        public delegate bool CreateNewUserAndLogInDelegate(ITormeraLogin al, Window owner);

        /// <summary>
        /// Used for GDA login to get facebook token (open the facebook window).
        /// title - the window title
        /// showTokenExpiredMessage - whether to tell the user that the token expired
        /// </summary>
        public static GetFacebookAccessTokenDelegate Action_GetFacebookAccessToken;
        /// <summary>
        /// Returns the access token obtained from the opened window; showTokenExpiredMessage tells
        /// the window to explain why a new token is needed.
        /// </summary>
        public delegate string GetFacebookAccessTokenDelegate(string title, bool showTokenExpiredMessage);

        /// <summary>
        /// Asks a password for the tormera user
        /// </summary>
        public static AskPasswordForTormeraUser Action_AskPassword;
        /// <summary>
        /// Returns the password the user typed for the given username; parentWindow owns the prompt
        /// so it stays in front of the caller.
        /// </summary>
        public delegate string AskPasswordForTormeraUser(string username, Window parentWindow);
        

        /// <summary>
        ///  Opens a license dialog with some specific params
        /// </summary>
        public static System.Action<LicenseEditDialogParams> Action_ShowLicenseEditDialog;

        /// <summary>
        /// Opens the dialog for an Tormera product activation
        /// </summary>
        public static System.Action<LicenseEditDialogParams> Action_ShowProductActivationDialog;

        /// <summary>
        /// Shows the change encoding profile dialog
        /// </summary>
        public static System.Action Action_ChangeEncodingProfileDialog;

        /// <summary>
        /// Shows the audio recording settings dialog
        /// </summary>
        public static Action<ICaptureAudioConfig, bool> Action_ShowCaptureAudioSettingsDialog;

        /// <summary>
        /// Shows the video recording settings dialog
        /// </summary>
        public static Action<ICaptureVideoConfig> Action_ShowCaptureVideoSettingsDialog;

        /// <summary>
        /// Asks the user with a dialog if he wants to delete the duplicate files (delegate)
        /// </summary>
        public static MoAskDeleteFilesDelegate Action_MoAskDeleteFiles;

        /// <summary>
        /// Notifies the GUI that the last duplicate was deleted (delegate)
        /// </summary>
        public static MoShowWillDeleteLastDuplicateMsg Action_MoShowWillDeleteLastDuplicateMsg;

        ///Autotag a movie using the movie params, the process: 
        /// -> connect to internet, request tags xml string
        /// -> ask the user which movie to pick if more then 1 is received
        /// -> compose final xml, take final tag picture
        /// -> apply tags and cleanup afterwards (all using IMoAutotagger interface)
        ///
        /// All the user interaction is done with the Action_... from the CytaRoCallbacks.
        /// 
        /// Returns ViewModel with all the tags for the tagged file (used in the batch taggin and summary)
        public static AutotagMovie Action_AutotagMovie;
        /// <summary>
        /// Runs the whole autotagging flow for one movie and returns the view model used by batch
        /// tagging and the summary.
        /// </summary>
        public delegate TagsViewModel AutotagMovie(MOP.MovieAutotaggingParams taggingParams);
        /// <summary>
        /// Asks the user how to apply tags if the user has a Tags file which is not supported.
        /// The options are: to ignore the file and apply the general options, to choose a different file for source ("...")
        /// </summary>
        public static SelectTagSearchMethodDelegate Action_SelectTagSearchMethod;
        /// <summary>
        /// Each dialog delegate takes the dialog's data model and returns the user's choice as an
        /// enum, so the business layer never touches WPF types.
        /// </summary>
        public delegate ApplyTagsMethodType SelectApplyTagsMethodDelegate(AutoCompleteTags_SelectApplyTagsMethodDialog_DataModel dm);
        public delegate TagsSearchMethodType SelectTagSearchMethodDelegate(AutoCompleteTags_SelectTagSearchMethodDialog_DataModel dm);
        /// <summary>
        /// Asks the user how to apply tags for a file that already has tags - option screen again
        /// </summary>
        public static SelectApplyTagsMethodDelegate Action_SelectApplyTagsMethod;


        /// <summary>
        /// Launches the Autocompletion progress dialog and waits until the autotagging stops 
        /// and the dialog is closed
        /// 
        /// After this is called, you can ask the autotagger autotagger.dm.getUserStoppedProcess() 
        /// if the user stopped it, to cancel the last dialog in the process (if the user says so)
        /// </summary>
        public static LaunchAutotaggerProgressDialogDelegate Action_LaunchAutotaggerProgressDialog;
        /// <summary>
        /// Blocks until the progress dialog closes; the returned result tells whether the process
        /// finished or was stopped by the user.
        /// </summary>
        public delegate ProgressDialogResultType LaunchAutotaggerProgressDialogDelegate(AutoCompleteTags_ProgressDialog_DataModel dm, IMoAutotagger autotagger);

        /// <summary>
        /// Shows the tags found online for a single file and returns how the user wants them
        /// applied.
        /// </summary>
        public static ShowNewTagsFromInternetDialogDelegate Action_ShowNewTagsFromInternetDialog;
        public delegate UseSingleFileResultType ShowNewTagsFromInternetDialogDelegate(AutoCompleteTags_NewTagsDialog_DataModel dm);

        /// <summary>
        /// Returns true if the user confirmed a manual tags search from the dialog.
        /// </summary>
        public static ShowManualTagsSearchDialogDelegate Action_ShowManualTagsSearchDialog;
        public delegate bool ShowManualTagsSearchDialogDelegate(AutoCompleteTags_ManualTagsSearchDialog_DataModel dm);

        /// <summary>
        /// Shows the delete confirmation for items in the mediaoptimizer
        /// </summary>
        public delegate bool MoAskDeleteFilesDelegate(MOP.MoAskDeleteFilesDialogViewModel viewModel);
        /// <summary>
        /// Shows a message box telling the user that he's deleting the last duplicate file
        /// </summary>
        public delegate void MoShowWillDeleteLastDuplicateMsg();

        /// <summary>
        /// ShowAboutScreen
        /// </summary>
        public static System.Action Action_ShowAbout;
    }



    

   
}
