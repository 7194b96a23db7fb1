namespace ManagedInterfaces
{
	/// <summary>
	/// Told when the notifier starts, stops or changes its start with Windows.
	/// </summary>
	public interface ITormeraNotifierListener
	{
		void onTormeraNotifierStarted();

		void onTormeraNotifierStopped();

		void onTormeraNotifierAutoStartChanged();
	}
}
