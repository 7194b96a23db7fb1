namespace ManagedInterfaces
{
	/// <summary>
	/// Features a licence may allow.
	/// </summary>
	public enum EnumTormeraFeatures
	{
		AF_BITRATELIMIT_NOLIMIT,
		AF_SAVE_AS_VIDEO,
		CLIENTSIDE_WISHLIST_FULLFILLMENT,
		SERVERSIDE_WISHLIST_FULLFILLMENT
	}
}
