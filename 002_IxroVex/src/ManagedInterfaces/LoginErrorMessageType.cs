namespace ManagedInterfaces
{
	/// <summary>
	/// Which error a failed login shows.
	/// </summary>
	public enum LoginErrorMessageType
	{
		unknownAccount,
		invalidPassword,
		sessionCreationError
	}
}
