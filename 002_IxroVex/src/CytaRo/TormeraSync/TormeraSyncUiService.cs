using System.Windows;
using BelsaTra.Utils;
using ManagedInterfaces;

namespace CytaRo.TormeraSync
{
	/// <summary>
	/// Tells the user when the cloud sync fails: a refused account asks to sign in again; a
	/// certificate that does not validate is an error after which the program closes.
	/// </summary>
	public class TormeraSyncUiService : ITormeraSyncUiService
	{
		public void onAuthenticationFailed()
		{
			UIDispatcher.BeginInvoke(() => MessageBox.Show(Application.Current.MainWindow,
				"The sync server did not accept your account. Please sign in again.", "Tormera", MessageBoxButton.OK, MessageBoxImage.Warning));
		}

		public void onCertificationValidationFailed()
		{
			UIDispatcher.BeginInvoke(() =>
			{
				MessageBox.Show(Application.Current.MainWindow,
					"The certificate of the sync server is not valid. Tormera will close.", "Tormera", MessageBoxButton.OK, MessageBoxImage.Error);
				Application.Current.MainWindow.Close();
			});
		}
	}
}
