using ManagedInterfaces;

namespace BelsaTra.LicenseDialogs
{
    /// <summary>
    /// Lets the user enter a licence key; caption and text can be overridden by the caller.
    /// </summary>
    public class LicenseEditDlg
    {
        public static void ShowLicenseEditDialog(LicenseEditDialogParams dialogParams)
        {
            LicenseKeyRequest.AskAndSend(dialogParams.captionOverride ?? "Licence",
                dialogParams.contentOveride ?? "Enter your licence key.", "license/validate", null);
            if (dialogParams.actionAfterDialogClosing != null)
                dialogParams.actionAfterDialogClosing();
        }
    }
}
