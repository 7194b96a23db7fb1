namespace CytaRo.TormeraLogin
{
    /// <summary>
    /// Gets a Facebook access token from the user for the account link.
    /// </summary>
    public class ShowFbLogin
    {
        /// <summary>
        /// Returns the token the user gives, or null when cancelled.
        /// </summary>
        public static string GetFbAccessToken(string title, bool showTokenExpiredMessage)
        {
            PlainDialog dialog = new PlainDialog(title ?? "Facebook", showTokenExpiredMessage
                ? "Your Facebook access has expired. Please log in to Facebook again and paste the new access token."
                : "Log in to Facebook and paste the access token to connect your account.");
            System.Windows.Controls.TextBox token = dialog.AddField("Access token", string.Empty);
            return dialog.Ask("OK", "Cancel") == 0 && token.Text.Trim().Length > 0 ? token.Text.Trim() : null;
        }
    }
}
