namespace ManagedInterfaces
{
	/// <summary>
	/// One licensed product, as sent in the dialog data.
	/// </summary>
	public class LicenseDetailedInfo
	{
	}
}
