namespace ManagedInterfaces
{
	/// <summary>
	/// The kernel as the main window sees it.
	/// </summary>
	public interface ITormeraKernel
	{
		string getOwnAppVersionString();

		ITormeraInterfaces GetTormeraInterfaces();

		void addTormeraNotifierListener(ITormeraNotifierListener listener);

		bool IsTormeraNotifierRunning();

		void onStopAllButtonClicked();

		void SetAskUserBeforeExitApp(bool ask);
	}
}
