namespace ManagedInterfaces
{
	/// <summary>
	/// Gives the account currently logged in.
	/// </summary>
	public interface ITormeraLoginAccountProvider
	{
		ITormeraLoginAccount getCurrentAccount();
	}
}
