namespace Dialog_API
{
	/// <summary>
	/// Opens the Dialog API's windows for the host program (the kernel passes one to
	/// DialogAPI.InitializeDialogAPI) and can close or bring up the program.
	/// </summary>
	public interface IDialogLauncher
	{
		/// <summary>
		/// A new, not yet shown window for web content; size and pos may be null (default placement).
		/// </summary>
		IGenericDialogAPIWnd LaunchGenericDialogAPIWnd(DialogSize size, DialogPos pos, bool isFrameless);

		/// <summary>
		/// Asks before the BuyNow dialog, with the texts in FeatureTexts.GetPreBuyNowTexts' order;
		/// true when the user chose to buy. Null texts leave their part out.
		/// </summary>
		bool LaunchPreBuyNowDialog(string caption, string mainInstruction, string description, string hyperlinkText, string hyperlinkUrl, string okText, string cancelText);

		/// <summary>
		/// A notification bubble; duration in seconds, 0 lets it stay the default time. A click runs
		/// the next action (uid, source) when one is given.
		/// </summary>
		void LaunchBubble(string caption, string content, int duration, string nextAction, string nextActionSource);

		void CloseTormera();

		void Start_or_Show_Tormera();
	}
}
