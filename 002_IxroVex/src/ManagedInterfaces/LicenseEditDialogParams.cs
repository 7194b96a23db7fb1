using System;

namespace ManagedInterfaces
{
	/// <summary>
	/// How to open the licence-edit dialog.
	/// </summary>
	public class LicenseEditDialogParams
	{
		public ILicenseManager licenseManager;

		public bool showModal;

		public string captionOverride;

		public string contentOveride;

		public Dialog_API.DialogPos dialogAPIPosistioningData;

		public Action actionAfterDialogClosing;
	}
}
