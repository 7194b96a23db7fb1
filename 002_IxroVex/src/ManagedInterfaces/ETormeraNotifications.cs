namespace ManagedInterfaces
{
	/// <summary>
	/// Notifications the kernel sends to every component.
	/// </summary>
	public enum ETormeraNotifications
	{
	}
}
