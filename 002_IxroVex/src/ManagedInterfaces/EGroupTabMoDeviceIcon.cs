namespace ManagedInterfaces
{
	/// <summary>
	/// The device icon the organizer's group tab shows.
	/// </summary>
	public enum EGroupTabMoDeviceIcon
	{
		Computer,
		SecondDevice
	}
}
