namespace ManagedInterfaces
{
	/// <summary>
	/// A user account (or the anonymous one) and how to authenticate with it.
	/// </summary>
	public interface ITormeraLoginAccount
	{
		string Username { get; }

		string Password { get; }

		bool IsAnonymous { get; }

		/// <summary>
		/// Value of the Authorization header.
		/// </summary>
		string AuthenticationHeader { get; }

		/// <summary>
		/// URL of the sync server.
		/// </summary>
		string BaseUrl { get; }
	}
}
