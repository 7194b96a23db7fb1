namespace IxroVex.TormeraSync
{
	/// <summary>
	/// The mini player's handle on the synchronized devices; the player only creates and keeps it.
	/// </summary>
	public class DevicesSynchronizer
	{
	}
}
