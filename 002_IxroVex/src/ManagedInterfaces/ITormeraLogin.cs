using System;

namespace ManagedInterfaces
{
	/// <summary>
	/// The user's login; tells when the account changes.
	/// </summary>
	public interface ITormeraLogin
	{
		/// <summary>
		/// The new account and whether the local sync data is kept.
		/// </summary>
		event Action<ITormeraLoginAccount, bool> TormeraAccountChanged;
	}
}
