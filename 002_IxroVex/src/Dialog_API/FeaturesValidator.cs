using System;
using ManagedInterfaces;

namespace Dialog_API
{
	/// <summary>
	/// Allows a feature only when the licence gives it a level above 0; a refused feature can offer
	/// the BuyNow dialog for it.
	/// </summary>
	public class FeaturesValidator : IFeaturesValidator
	{
		private readonly ILicenseManager licenseManager;
		/// <summary>Offers the upgrade for a refused feature (DialogAPI.FeatureUnavailable).</summary>
		private readonly Action<int> featureUnavailable;

		public FeaturesValidator(ILicenseManager licenseManager, Action<int> featureUnavailable)
		{
			this.licenseManager = licenseManager;
			this.featureUnavailable = featureUnavailable;
		}

		public bool isFeatureAllowed(EnumTormeraFeatures feature, bool showDialog)
		{
			int dialogFeature = (int)ToDialogFeature(feature);
			if (licenseManager.GetBestFeatureLevel(dialogFeature) > 0)
			{
				return true;
			}
			if (showDialog)
			{
				featureUnavailable(dialogFeature);
			}
			return false;
		}

		/// <summary>True when the licence lifts the music search out of the Standard edition's limits.</summary>
		public bool doMusicRocketStandardCheck()
		{
			return licenseManager.GetBestFeatureLevel((int)eTormeraFeatures.SearchDownloadAudio) > 0;
		}

		private static eTormeraFeatures ToDialogFeature(EnumTormeraFeatures feature)
		{
			switch (feature)
			{
				case EnumTormeraFeatures.AF_BITRATELIMIT_NOLIMIT: return eTormeraFeatures.RadioRipping;
				case EnumTormeraFeatures.AF_SAVE_AS_VIDEO: return eTormeraFeatures.SearchDownloadVideo;
				case EnumTormeraFeatures.CLIENTSIDE_WISHLIST_FULLFILLMENT: return eTormeraFeatures.WishlistAutoload;
				default: return eTormeraFeatures.WishlistHunting;
			}
		}
	}
}
