using System.Collections.Generic;

namespace ManagedInterfaces
{
	/// <summary>
	/// Holds the user's licences, decides the BuyNow state and opens the BuyNow and licence dialogs.
	/// </summary>
	public interface ILicenseManager
	{
		EnumBuyNowButtonStateType AdjustBuyNowStateByLicense(EnumBuyNowButtonStateType state);

		void ChangeView(int view);

		int GetBestFeatureLevel(int feature);

		List<LicenseDetailedInfo> getLicensesDetailedListSorted();

		bool IsLicenseContainingAbo();

		void openBuyNowDialog();

		/// <summary>
		/// Opens the licence-entry dialog; null params: the default dialog.
		/// </summary>
		void openEditLicenseDlg(LicenseEditDialogParams dlgParams);

		void OverrideStartupAndExitFlags(int buyNowAtStartup, int buyNowAtEnd);

		void ShowBuyNowAppStart();
	}
}
