using ManagedInterfaces;

namespace CytaRo
{
    /// <summary>
    /// The login dialog for an anonymous user: name and password, or a new account.
    /// </summary>
    public class LoginDialogWhenNotLoggedIn
    {
        public static void ShowLoginDialog(ITormeraLogin login)
        {
            showLogin(login, "Log in to your Tormera account.", string.Empty);
        }

        /// <summary>
        /// The subscription key needs an account: the dialog tells so and proposes the user name.
        /// </summary>
        public static void ShowLoginDialogWithAboKey(ITormeraLogin login, string aboKey, string username)
        {
            showLogin(login, "Log in to use your subscription key " + aboKey + ".", username);
        }

        private static void showLogin(ITormeraLogin login, string text, string username)
        {
            IxroVex.TormeraLogin tormeraLogin = (IxroVex.TormeraLogin)login;
            while (true)
            {
                PlainDialog dialog = new PlainDialog("Tormera account", text);
                System.Windows.Controls.TextBox name = dialog.AddField("User name", username);
                System.Windows.Controls.PasswordBox password = dialog.AddPassword("Password");
                switch (dialog.Ask("Log in", "Create account", "Cancel"))
                {
                    case 0:
                        username = name.Text.Trim();
                        if (!tormeraLogin.isValidUsername(username))
                            continue;
                        // logIn shows the refusal itself and falls back to anonymous.
                        if (tormeraLogin.logIn(username, password.Password, LoginErrorMessageType.invalidPassword))
                            return;
                        break;
                    case 1:
                        CreateAccountDialog.CreateNewUserAndLogIn(login, dialog.Owner);
                        return;
                    default:
                        return;
                }
            }
        }
    }
}
