namespace ManagedInterfaces
{
	/// <summary>
	/// Licence-based feature gating.
	/// </summary>
	public interface IFeaturesValidator
	{
		/// <summary>
		/// showDialog: offer the upgrade to the user when the feature is refused.
		/// </summary>
		bool isFeatureAllowed(EnumTormeraFeatures feature, bool showDialog);

		bool doMusicRocketStandardCheck();
	}
}
