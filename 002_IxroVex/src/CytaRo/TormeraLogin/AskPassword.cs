using System.Windows;

namespace CytaRo.TormeraLogin
{
    /// <summary>
    /// Asks the password of an existing account.
    /// </summary>
    public class AskPassword
    {
        /// <summary>
        /// Returns the typed password, or null when the user cancels.
        /// </summary>
        public static string askPassword(string username, Window parentWindow)
        {
            PlainDialog dialog = new PlainDialog("Tormera account", "Enter the password of the account " + username + ".");
            if (parentWindow != null && parentWindow.IsVisible)
                dialog.Owner = parentWindow;
            System.Windows.Controls.PasswordBox password = dialog.AddPassword("Password");
            return dialog.Ask("OK", "Cancel") == 0 ? password.Password : null;
        }
    }
}
