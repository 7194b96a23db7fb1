namespace ManagedInterfaces
{
	/// <summary>
	/// The icon in the notification area.
	/// </summary>
	public interface ITormeraTrayIcon
	{
		void Show();

		void Hide();
	}
}
