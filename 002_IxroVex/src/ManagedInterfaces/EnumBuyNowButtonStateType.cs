namespace ManagedInterfaces
{
	/// <summary>
	/// State of the BuyNow button; the server sends it as an int.
	/// </summary>
	public enum EnumBuyNowButtonStateType
	{
		BNB_NONE = 0,
		NothingFound
	}
}
