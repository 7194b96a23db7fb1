namespace ManagedInterfaces
{
	/// <summary>
	/// How good the name found for a captured movie is.
	/// </summary>
	public enum MovieNameQuality
	{
		None
	}
}
