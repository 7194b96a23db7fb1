using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using IxroVex.TormeraServerAPI;
using ManagedInterfaces;

namespace CytaRo
{
    /// <summary>
    /// Registers a new account on the server (name, e-mail, password and the captcha the server
    /// gives) and logs in with it.
    /// </summary>
    public class CreateAccountDialog
    {
        public static bool CreateNewUserAndLogIn(ITormeraLogin login, Window owner)
        {
            string username = string.Empty, email = string.Empty, message = "Create a Tormera account.";
            while (true)
            {
                UserAPI.GetCaptchaResponse captcha = UserAPI.getNewCaptchaChallenge();
                if (captcha == null)
                {
                    PlainDialog.Tell("Create account", "The server cannot be reached; please try again later.");
                    return false;
                }
                PlainDialog dialog = new PlainDialog("Create account", message);
                if (owner != null && owner.IsVisible)
                    dialog.Owner = owner;
                TextBox name = dialog.AddField("User name", username);
                TextBox mail = dialog.AddField("E-mail", email);
                PasswordBox password = dialog.AddPassword("Password");
                try
                {
                    dialog.Add("Type the characters of the picture", new Image() { Source = new BitmapImage(new Uri(captcha.captcha_url)), MaxHeight = 80, Stretch = System.Windows.Media.Stretch.Uniform });
                }
                catch (UriFormatException)
                {
                    dialog.AddText("Type the characters of the picture");
                }
                TextBox solution = dialog.AddField(null, string.Empty);
                if (dialog.Ask("Create", "Cancel") != 0)
                    return false;

                username = name.Text.Trim();
                email = mail.Text.Trim();
                UserAPI.RegisterResponseType result = UserAPI.registerNewUser(username, email, password.Password, captcha.captcha_challenge, solution.Text.Trim());
                if (result == UserAPI.RegisterResponseType.Success)
                    return ((IxroVex.TormeraLogin)login).logIn(username, password.Password, LoginErrorMessageType.sessionCreationError);
                message = "The account was not created: " + result + ". Please correct and try again.";
            }
        }
    }
}
