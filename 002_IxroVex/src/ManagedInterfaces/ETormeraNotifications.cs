namespace ManagedInterfaces
{
	/// <summary>
	/// Notifications the kernel sends to every component.
	/// </summary>
	public enum ETormeraNotifications
	{
		/// <summary> Every business logic is up; the main window comes next. </summary>
		AllBusinessLogicsInitialized,
		/// <summary> The user asked to stop every running job. </summary>
		StopAllJobs,
		/// <summary> The main window closes; the components are uninitialised next. </summary>
		ApplicationClosing
	}
}
