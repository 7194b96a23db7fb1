namespace BelsaTra.LicenseDialogs
{
    /// <summary>
    /// Tells that a feature is not activated and offers to enter a key for it.
    /// </summary>
    public class FeatureActivationDlg
    {
        public static void ShowFeatureActivationDlg(string feature)
        {
            LicenseKeyRequest.AskAndSend("Feature activation",
                "The feature \"" + feature + "\" is not activated. Enter a licence key to activate it.", "activation/feature", feature);
        }
    }
}
