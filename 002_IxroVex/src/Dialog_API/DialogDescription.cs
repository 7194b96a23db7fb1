/*
 * Plain data classes that describe one dialog request, with no behaviour of their own.
 * CDialogDescription groups a General section with one optional section per dialog kind, and
 * General.dialog_type picks which section DialogManager reads. The int fields hold enum values
 * named in their trailing comments. The -1 defaults match no handled case, so an unset value is
 * skipped.
 */
using System.Collections.Generic;


namespace Dialog_API
{
	public class DialogDescriptionGeneral
	{
		/// <summary>
		/// An eDialog_Type value. The default -1 makes DialogManager.ShowDialog log a warning and
		/// show nothing.
		/// </summary>
		public int dialog_type = -1;
		/// <summary>
		/// For custom dialogs this is a URI for the web view. For buy-now it is passed to
		/// GetBuyNowXML, and for bubbles and the license editor it is shown text.
		/// </summary>
		public string content;
		public string caption;
		public bool modal = true;
	}

	public class DialogTimingStay
	{
		public int type = -1;
		/// <summary>
		/// Read by bubbles only when the stay type is not Auto. Otherwise the bubble gets 0.
		/// </summary>
		public int duration;
	}

	public class DialogAction
	{
		/// <summary>
		/// Its uid is matched against the IDs given to DialogManager.SetAfterCloseActionID.
		/// </summary>
		public ActionIDObject Next_ActionID;
	}

	public class DialogTiming
	{
		public DialogTimingStay stay;
		/// <summary>
		/// Only the value 1 delays a custom dialog until user activity, and only when the delay
		/// handler is initialized.
		/// </summary>
		public int show_after;
	}

	public class DialogDescriptionBubble
	{
		public DialogTiming timing;
		public DialogAction Action;
	}

	public class DialogDescriptionLicense
	{
		public DialogPos pos;
	}

	public class DialogPos
	{
		public int type;	//eDialogPos_Type
		public int dist_x;	//eDialogPos_Type.RelativeTormera, eDialogPos_Type.RelativeDesktopTopLeft, eDialogPos_Type.RelativeDesktopBottomRight
		public int dist_y;	//eDialogPos_Type.RelativeTormera, eDialogPos_Type.RelativeDesktopTopLeft, eDialogPos_Type.RelativeDesktopBottomRight
	}

	public class DialogDescriptionBuyNow
	{
		public DialogPos pos;
	}

	public class DialogSize
	{
		public int type = -1;	//eDialogSize_Type
		public int dimension_x;	//eDialogSize_Type.FixedSize, eDialogSize_Type.Resizeable
		public int dimension_y;	//eDialogSize_Type.FixedSize, eDialogSize_Type.Resizeable
	}

	public class DialogDescriptionCustom
	{
		public int style = -1;	//eDialogStyle_Type
		public string closebtnlbl;
		public DialogPos pos;
		public DialogSize size;
		public DialogTiming timing;
		/// <summary>
		/// DialogManager keeps this list while the dialog is active so that action IDs can be
		/// resolved after it closes.
		/// </summary>
		public List<DialogAction> Actions;
	}

	public class CDialogDescription
	{
		public DialogDescriptionGeneral General;
		public DialogDescriptionBubble Bubble;
		public DialogDescriptionLicense License;
		public DialogDescriptionBuyNow Buynow;
		public DialogDescriptionCustom Custom;
	}
}
