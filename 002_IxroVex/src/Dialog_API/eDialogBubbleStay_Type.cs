namespace Dialog_API
{
	/// <summary>
	/// How long a bubble stays (DialogTimingStay.type): Auto leaves it to the bubble's default time,
	/// any other value stays for DialogTimingStay.duration.
	/// </summary>
	internal enum eDialogBubbleStay_Type
	{
		Auto
	}
}
