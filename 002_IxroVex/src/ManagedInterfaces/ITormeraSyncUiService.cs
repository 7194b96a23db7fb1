namespace ManagedInterfaces
{
	/// <summary>
	/// What the user sees when the cloud sync fails: the server refused the account, or its
	/// certificate did not validate.
	/// </summary>
	public interface ITormeraSyncUiService
	{
		void onAuthenticationFailed();

		void onCertificationValidationFailed();
	}
}
