/*
 * Asks for a product key through LicenseKeyRequest and sends it to the activation/product path,
 * using the caller's caption and text when given. Afterwards it runs the caller's closing action,
 * if there is one.
 */
using ManagedInterfaces;

namespace BelsaTra.LicenseDialogs
{
    /// <summary>
    /// Activates the product with the key the user enters.
    /// </summary>
    public class ProductActivationDlg
    {
        public static void ShowProductActivationDialog(LicenseEditDialogParams dialogParams)
        {
            LicenseKeyRequest.AskAndSend(dialogParams.captionOverride ?? "Product activation",
                dialogParams.contentOveride ?? "Enter the product key to activate Tormera.", "activation/product", null);
            if (dialogParams.actionAfterDialogClosing != null)
                dialogParams.actionAfterDialogClosing();
        }
    }
}
