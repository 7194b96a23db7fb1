/*
 * Keeps two process-wide view settings, both Undefined until assigned. InitializeDialogAPI sets
 * the active view only while it is still Undefined.
 */
using fastJSON;

namespace Dialog_API
{
	public class DialogAPIStatics
	{
		public static eTormeraView ActiveTormeraView
		{
			get { return _ActiveTormeraView; }
			set { _ActiveTormeraView = value; }
		}

		public static eTormeraView PreferredTormeraView
		{
			get { return _PreferredTormeraView; }
			set { _PreferredTormeraView = value; }
		}

		private static eTormeraView _ActiveTormeraView = eTormeraView.Undefined;
		private static eTormeraView _PreferredTormeraView = eTormeraView.Undefined;
	}
}
