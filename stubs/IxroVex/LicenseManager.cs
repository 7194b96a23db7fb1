// Stands in for the licence system (licence store and activation) behind ILicenseManager, which
// no package registry serves: it holds no licence and always refuses one, so every feature is at
// level 0, no subscription is found and Buy Now stays offered as the dialog server says.
using System;
using System.Collections.Generic;
using ManagedInterfaces;

namespace Dialog_API
{
	/// <summary>
	/// The licence state and the BuyNow entry points. A licence counts only once an activation has
	/// validated it; the activation server refuses every activation and nothing here makes a key, so
	/// the list stays empty: the program is unlicensed, every feature is at level 0 and BuyNow stays
	/// offered as the dialog server says.
	/// </summary>
	public class LicenseManager : ILicenseManager
	{
		private readonly List<LicenseDetailedInfo> licenses = new List<LicenseDetailedInfo>();
		/// <summary>Opens the BuyNow dialog for a feature (DialogAPI.ShowBuyNowDialog).</summary>
		private readonly Action<int> showBuyNowDialog;
		/// <summary>Opens the licence-entry dialog (the program's licence dialogs).</summary>
		private readonly Action<LicenseEditDialogParams> openEditLicenseDialog;
		private int buyNowAtStartup;

		public LicenseManager(Action<int> showBuyNowDialog, Action<LicenseEditDialogParams> openEditLicenseDialog)
		{
			this.showBuyNowDialog = showBuyNowDialog;
			this.openEditLicenseDialog = openEditLicenseDialog;
		}

		/// <summary>A licence with a subscription would hide the button; without one the state stays.</summary>
		public EnumBuyNowButtonStateType AdjustBuyNowStateByLicense(EnumBuyNowButtonStateType state)
		{
			return IsLicenseContainingAbo() ? EnumBuyNowButtonStateType.BNB_NONE : state;
		}

		public void ChangeView(int view)
		{
			DialogAPIStatics.ActiveTormeraView = (eTormeraView)view;
		}

		/// <summary>The level a licence gives the feature (0..3); no licence gives 0.</summary>
		public int GetBestFeatureLevel(int feature)
		{
			return 0;
		}

		public List<LicenseDetailedInfo> getLicensesDetailedListSorted()
		{
			return new List<LicenseDetailedInfo>(licenses);
		}

		public bool IsLicenseContainingAbo()
		{
			return false;
		}

		public void openBuyNowDialog()
		{
			showBuyNowDialog((int)eTormeraFeatures.BuyButton);
		}

		/// <summary>A key entered there is checked by the activation, which refuses it.</summary>
		public void openEditLicenseDlg(LicenseEditDialogParams dlgParams)
		{
			openEditLicenseDialog(dlgParams);
		}

		/// <summary>The dialog server's BuynowAtStartup (non-zero: show BuyNow at start); nothing here shows BuyNow at the end.</summary>
		public void OverrideStartupAndExitFlags(int buyNowAtStartup, int buyNowAtEnd)
		{
			this.buyNowAtStartup = buyNowAtStartup;
		}

		public void ShowBuyNowAppStart()
		{
			if (buyNowAtStartup != 0)
			{
				showBuyNowDialog((int)eTormeraFeatures.AppStart);
			}
		}
	}
}
