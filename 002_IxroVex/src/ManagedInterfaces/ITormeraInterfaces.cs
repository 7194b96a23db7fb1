namespace ManagedInterfaces
{
	/// <summary>
	/// The kernel's services, handed to the components' business logic.
	/// </summary>
	public interface ITormeraInterfaces
	{
		ITormeraConfig getTormeraConfig();

		IFeaturesValidator getFeaturesValidator();

		ILicenseManager getLicenseManager();

		ITormeraLogin getTormeraLogin();
	}
}
